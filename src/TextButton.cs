/*
 * A clickable menu entry that shows one string over a shadow copy. Its bounds are sized to the
 * string's measured extent in the screen's font. Update, run each frame, marks it highlighted
 * while the mouse is inside those bounds, and marks it clicked only for the frame a mouse click
 * lands there. Draw uses the highlight colour when the button is highlighted or selected, and the
 * plain text colour otherwise.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

	public sealed class TextButton : MenuItem
	{
		#region Fields
		private bool highlighted;
		private bool clicked;
		private bool pressed;
		private string text;
		#endregion

		#region Constructors
		/// <summary>
		/// Bounds take the text's measured size at the given top-left corner, and the text is drawn
		/// from that corner. Text(string) does not measure again, so the bounds keep the old size
		/// until SetPosition runs.
		/// </summary>
		public TextButton(MenuScreen screen, Point position, string text) : base(screen)
		{
						pressed = false;
						highlighted = false;
						clicked = false;
						this.text = text;
						Vector2 size = Font().MeasureString(this.text);
						Bounds(new Rectangle(position.X, position.Y, (int)size.X, (int)size.Y));
						TextPosition(new Vector2(Bounds().X, Bounds().Y));
		}
		#endregion

		#region Properties
		public override void SetPosition(Point position)
		{
						Vector2 size = Font().MeasureString(text);
						Bounds(new Rectangle(position.X, position.Y, (int)size.X, (int)size.Y));
						TextPosition(new Vector2(Bounds().X, Bounds().Y));
		}

		public override void SetCenteredY(int y)
		{
						// Keeps X and moves the top so the middle sits on y: y 100 with a height
						// of 24 gives a top of 88.
						SetPosition(new Point(Bounds().X, y - Height() / 2));
		}

		public override bool IsButton
		{
			get
			{
				return true;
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
				return clicked;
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

		public string Text() {return text;}
		public void Text(string value) {text = value;}
		#endregion

		#region Methods
		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						if (highlighted || IsSelected())
						{
										spriteBatch.DrawString(Font(), text, ShadowPosition(), Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha));
										spriteBatch.DrawString(Font(), text, TextPosition(), Color.Lerp(Color.Transparent, Theme().HighlightColor, alpha));
						}
						else
						{
										// When it is not highlighted or selected, a disabled
										// button draws only its shadow copy.
										spriteBatch.DrawString(Font(), text, ShadowPosition(), Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha));
										if (!IsDisabled)
										{
														spriteBatch.DrawString(Font(), text, TextPosition(), Color.Lerp(Color.Transparent, Theme().TextColor, alpha));
										}
						}
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						// Cleared first, so IsClicked holds only for the frame the click arrives.
						// A disabled button skips the rest and leaves highlighted as it was.
						clicked = false;
						if (!IsDisabled)
						{
										highlighted = false;
										if (Bounds().Contains(input.MousePosition()))
										{
														highlighted = true;
										}

										if (highlighted && input.IsMouseClicked())
										{
														clicked = true;
										}
						}
		}
		#endregion
	}
