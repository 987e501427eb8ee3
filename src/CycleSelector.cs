/*
 * A menu entry that shows a fixed label followed by one of several choices, and moves to the next
 * choice, wrapping back to the first, each time the mouse is clicked over it. The constructor
 * copies the choices and sizes the hit rectangle from the measured text. Update recomputes the
 * hover state from the mouse each frame, and Draw reads that state, together with the screen's
 * selection, to pick the theme color.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

	public sealed class CycleSelector : MenuItem
	{

		#region Fields
		private bool highlighted;
		private bool pressed;
		private string label;
		private int labelWidth;
		private List<string> options;
		private int selectedIndex;
		#endregion

		#region Constructors
		/// <summary>
		/// The bounds are as wide as the label plus the widest choice and as tall as the tallest
		/// choice; for example, a 60-pixel label with choices 40 and 70 pixels wide gives a width
		/// of 130. The label's height is not counted.
		/// </summary>
		public CycleSelector(MenuScreen screen, Point position, string label, List<string> choices) : base(screen)
		{
						pressed = false;
						highlighted = false;
						this.label = label;
						selectedIndex = 0;
						options = new List<string>();
						int maxWidth = int.MinValue;
						int maxHeight = int.MinValue;
						Vector2 size = Font().MeasureString(this.label);
						labelWidth = (int)size.X;
						// The choices are copied into the item's own list, so later changes to the
						// caller's list leave the item unchanged.
						foreach (string option in choices)
						{
										options.Add(option);
										size = Font().MeasureString(option);
										if (size.X > maxWidth)
										{
														maxWidth = (int)size.X;
										}

										if (size.Y > maxHeight)
										{
														maxHeight = (int)size.Y;
										}
						}

						Bounds(new Rectangle(position.X, position.Y, maxWidth + labelWidth, maxHeight));
		}
		#endregion

		/// <summary>
		/// This entry is not a button and never reports a click itself; a click only advances the
		/// choice in Update.
		/// </summary>
		public override bool IsButton
		{
			get
			{
				return false;
			}
		}

		public override bool CanSelect
		{
			get
			{
				return true;
			}
		}

		public override bool IsClicked
		{
			get
			{
				return false;
			}
		}

		public override bool IsHighlighted
		{
			get
			{
				return highlighted;
			}
			set
			{
				highlighted = value;
			}
		}

		public int SelectedIndex {get {return selectedIndex;} set {selectedIndex = value;}}

		#region Methods
		public string SelectedText()
		{
						// The label and the choice are joined with no separator, so any spacing
						// has to be part of the label.
						return label + options[selectedIndex];
		}

		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						// The highlight color is used both while the mouse is over the item and
						// while the screen has it selected; alpha fades either color in from
						// transparent.
						if (highlighted || IsSelected())
						{
										spriteBatch.DrawString(Font(), SelectedText(), Position(), Color.Lerp(Color.Transparent, Theme().HighlightColor, alpha));
						}
						else
						{
										spriteBatch.DrawString(Font(), SelectedText(), Position(), Color.Lerp(Color.Transparent, Theme().TextColor, alpha));
						}
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						// Hover is cleared first, so it stays true only on frames when the mouse
						// is inside the bounds.
						highlighted = false;
						if (Bounds().Contains(input.MousePosition()))
						{
										highlighted = true;
										if (input.IsMouseClicked())
										{
														// With three choices the index runs 0, 1, 2 and then
														// back to 0.
														selectedIndex++;
														if (selectedIndex >= options.Count)
														{
																		selectedIndex = 0;
														}
										}
						}
		}
		#endregion
	}
