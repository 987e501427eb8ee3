/*
 * A menu entry that shows one string with a shadow and reacts to no input. Its bounds are sized
 * from the string's measured extent, and it never reports itself as a button, selectable, clicked
 * or highlighted.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

	public sealed class TextLabel : MenuItem
	{

		#region Fields
		private bool highlighted;
		private string text = string.Empty;
		#endregion

		#region Constructors
		public TextLabel(MenuScreen screen, Point position, string text) : base(screen)
		{
						this.text = text;
						Vector2 size = Font().MeasureString(this.text);
						// Bounds take the measured text size at the given corner; changing the
						// text later leaves them unchanged until SetPosition runs.
						Bounds(new Rectangle(position.X, position.Y, (int)size.X, (int)size.Y));
						TextPosition(new Vector2(Bounds().X, Bounds().Y));
						highlighted = false;
		}
		#endregion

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
				return false;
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
				// The getter reports false whatever the setter stored; the stored flag only
				// changes the colour Draw uses.
				return false;
			}
			set
			{
				highlighted = value;
			}
		}

		public string Text() {return text;}
		public void Text(string value) {text = value;}

		#region Methods
		public override void SetPosition(Point position)
		{
						Vector2 size = Font().MeasureString(text);
						Bounds(new Rectangle(position.X, position.Y, (int)size.X, (int)size.Y));
						TextPosition(new Vector2(Bounds().X, Bounds().Y));
		}

		public override void SetCenteredY(int y)
		{
						// Keeps X and centres the label on y: y 60 with a height of 20 gives a top
						// of 50.
						SetPosition(new Point(Bounds().X, y - Height() / 2));
		}

		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						Color shadowColor = Color.Lerp(Color.Transparent, Theme().ShadowColor, alpha);
						Color textColor = Color.Lerp(Color.Transparent, Theme().TextColor, alpha);
						if (highlighted)
						{
										textColor = Color.Lerp(Color.Transparent, Theme().HighlightColor, alpha);
						}

						spriteBatch.DrawString(Font(), text, ShadowPosition(), shadowColor);
						spriteBatch.DrawString(Font(), text, TextPosition(), textColor);
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						// The flag is cleared every frame, so a highlight set before Update never
						// reaches Draw. It shows only if it is set between Update and Draw.
						highlighted = false;
		}
		#endregion
	}
