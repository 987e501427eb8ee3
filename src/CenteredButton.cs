/*
 * A fixed-size menu button whose label is centred in its bounds and that tracks mouse hover and
 * clicks. Update recomputes the highlight and click state from the input on each call. Draw always
 * draws the label's shadow. It draws the label itself in the highlight colour when the button is
 * hovered or selected, otherwise in the text colour unless the button is disabled, all faded by
 * alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

	public sealed class CenteredButton : MenuItem
	{
		#region Fields
		private bool highlighted;
		private bool clicked;
		private bool pressed;
		private string text;
		#endregion

		#region Constructors
		public CenteredButton(MenuScreen screen, Point position, string text) : base(screen)
		{
						pressed = false;
						highlighted = false;
						clicked = false;
						this.text = text;
						// The button is always 168 by 42 at the given top-left corner. For
						// example, a label 60 wide at X 100 starts at 100 + 84 - 30 = 154.
						Bounds(new Rectangle(position.X, position.Y, 168, 42));
						Vector2 size = Font().MeasureString(this.text);
						TextPosition(new Vector2(Bounds().X + Bounds().Width / 2 - size.X / 2.0F, Bounds().Y + Bounds().Height / 2 - size.Y / 2.0F));
		}
		#endregion

		public override void SetPosition(Point position)
		{
						Bounds(new Rectangle(position.X, position.Y, 168, 42));
						Vector2 size = Font().MeasureString(text);
						TextPosition(new Vector2(Bounds().X + Bounds().Width / 2 - size.X / 2.0F, Bounds().Y + Bounds().Height / 2 - size.Y / 2.0F));
		}

		public override void SetCenteredY(int y)
		{
						// Subtracting half the height makes y the button's vertical centre.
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

		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						if (highlighted || IsSelected())
						{
										// Lerping from Transparent fades each colour: alpha 0
										// draws nothing, alpha 1 draws the full colour.
										spriteBatch.DrawString(Font(), text, ShadowPosition(), Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha));
										spriteBatch.DrawString(Font(), text, TextPosition(), Color.Lerp(Color.Transparent, Theme().HighlightColor, alpha));
						}
						else
						{
										spriteBatch.DrawString(Font(), text, ShadowPosition(), Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha));
										if (!IsDisabled)
										{
														spriteBatch.DrawString(Font(), text, TextPosition(), Color.Lerp(Color.Transparent, Theme().TextColor, alpha));
										}
						}
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						// Cleared on every call, so a click is reported for one Update only.
						clicked = false;
						if (!IsDisabled)
						{
										// Only recomputed while enabled; a disabled button keeps
										// its last highlight.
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
	}
