/*
 * A single-line text entry for menus. Each Update advances a one-second cursor blink and turns
 * newly pressed keys into localized strings through KeyToString. Those strings are appended while
 * the text fits maxLength, and Back deletes the last character. Enter or a mouse click raises
 * Submitted once there is text. The box never reports selection, highlight or click state to the
 * menu, and Draw appends the blinking cursor only while there is room for more characters.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

	public sealed class TextInputBox : MenuItem
	{

		#region Fields
		/// <summary>
		/// Appended to the drawn text on visible blink phases only; it is never stored in text or
		/// counted toward maxLength.
		/// </summary>
		private string cursor = Localizer.GetString(159058732);
		private bool cursorVisible;
		private string text = string.Empty;
		private TimeSpan blinkTime;
		private int maxLength;
		#endregion

		#region Constructors
		public TextInputBox(MenuScreen screen, Point position, int maxLength) : base(screen)
		{
						this.maxLength = maxLength;
						Submitted = false;
						Vector2 size = Font().MeasureString(Localizer.GetString(159082153));
						// Width is one fixed localized string's measured width times maxLength, so
						// a 12-pixel string with maxLength 25 gives 300 pixels; height is that
						// string's line height.
						Bounds(new Rectangle(position.X, position.Y, (int)(size.X * this.maxLength), (int)size.Y));
		}
		#endregion

		#region Properties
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
				return false;
			}
			set
			{
			}
		}

		public int MaxLength() {return maxLength;}
		public void MaxLength(int value) {maxLength = value;}
		public string Text() {return text;}
		public void Text(string value) {text = value;}
		#endregion

		#region Methods
		public override void Draw(SpriteBatch spriteBatch, float alpha)
		{
						string shown = text;
						// The cursor is left off once the text reaches maxLength, so a full box
						// shows no cursor.
						if (cursorVisible && shown.Length < maxLength)
						{
										shown += cursor;
						}

						// Unlike the label and button, this draws at Position() with no shadow and
						// no alpha fade.
						spriteBatch.DrawString(Font(), shown, Position(), Theme().TextColor);
		}

		public override void Update(GameTime gameTime, InputState input)
		{
						// Only time past a full second toggles the cursor: 0.6 s then 0.6 s
						// reaches 1.2 s, flips the cursor and keeps 0.2 s. Exactly 1.0 s does not
						// flip, because the comparison is strict.
						blinkTime += gameTime.ElapsedGameTime;
						if (blinkTime > TimeSpan.FromSeconds(1.0))
						{
										blinkTime -= TimeSpan.FromSeconds(1.0);
										cursorVisible = !cursorVisible;
						}

						List<Keys> keys = input.PressedKeys();
						string keyText = string.Empty;
						foreach (Keys key in keys)
						{
										// PressedKeys lists what is down, and IsKeyPressed keeps
										// only keys that are new this frame, so holding a key
										// types it once.
										if (input.IsKeyPressed(key))
										{
														if (key == Keys.Back)
														{
																		// Back on empty text does nothing.
																		if (text.Length != 0)
																		{
																						text = text.Substring(0, text.Length - 1);
																		}
														}
														else
														{
																		if (key == Keys.Enter)
																		{
																						// Enter with text sets Submitted and returns at
																						// once, skipping any later keys and the mouse check.
																						// On empty text it is ignored and the loop moves on.
																						if (text.Length > 0)
																						{
																										Submitted = true;
																										return;
																						}

																						continue;
																		}

																		// Unmapped keys give an empty string, which passes
																		// the length test and leaves the text as it was.
																		keyText = KeyToString(key);
																		// The whole mapped string must fit: with maxLength
																		// 25 and 20 characters typed, a 10-character string
																		// is refused rather than cut.
																		if (text.Length + keyText.Length <= maxLength)
																		{
																						text += keyText;
																		}
														}
										}
						}

						// A click anywhere submits, not only a click inside Bounds, as long as
						// there is text.
						if (input.IsMouseClicked() && text.Length > 0)
						{
										Submitted = true;
						}
		}

		/// <summary>
		/// Set true by Update; only the constructor sets it false, so it stays true after a
		/// submission until other code resets it.
		/// </summary>
		public bool Submitted;
		#endregion

		/// <summary>
		/// Top-row digits and keypad digits give the same string for each digit. Letters A to Z and
		/// Space each have their own string, and every other key gives an empty string.
		/// </summary>
		public string KeyToString(Keys key)
		{
						string result;
						switch (key)
						{
						case Keys.Space:
										result = Localizer.GetString(159080850);
										break;
						case Keys.D0:
										result = Localizer.GetString(159058708);
										break;
						case Keys.D1:
										result = Localizer.GetString(159063198);
										break;
						case Keys.D2:
										result = Localizer.GetString(159080948);
										break;
						case Keys.D3:
										result = Localizer.GetString(159063174);
										break;
						case Keys.D4:
										result = Localizer.GetString(159056962);
										break;
						case Keys.D5:
										result = Localizer.GetString(159056970);
										break;
						case Keys.D6:
										result = Localizer.GetString(159058866);
										break;
						case Keys.D7:
										result = Localizer.GetString(159058874);
										break;
						case Keys.D8:
										result = Localizer.GetString(159058850);
										break;
						case Keys.D9:
										result = Localizer.GetString(159058858);
										break;
						case Keys.NumPad0:
										result = Localizer.GetString(159058708);
										break;
						case Keys.NumPad1:
										result = Localizer.GetString(159063198);
										break;
						case Keys.NumPad2:
										result = Localizer.GetString(159080948);
										break;
						case Keys.NumPad3:
										result = Localizer.GetString(159063174);
										break;
						case Keys.NumPad4:
										result = Localizer.GetString(159056962);
										break;
						case Keys.NumPad5:
										result = Localizer.GetString(159056970);
										break;
						case Keys.NumPad6:
										result = Localizer.GetString(159058866);
										break;
						case Keys.NumPad7:
										result = Localizer.GetString(159058874);
										break;
						case Keys.NumPad8:
										result = Localizer.GetString(159058850);
										break;
						case Keys.NumPad9:
										result = Localizer.GetString(159058858);
										break;
						case Keys.A:
										result = Localizer.GetString(159082153);
										break;
						case Keys.B:
										result = Localizer.GetString(159058716);
										break;
						case Keys.C:
										result = Localizer.GetString(159058692);
										break;
						case Keys.D:
										result = Localizer.GetString(159058700);
										break;
						case Keys.E:
										result = Localizer.GetString(159058804);
										break;
						case Keys.F:
										result = Localizer.GetString(159058812);
										break;
						case Keys.G:
										result = Localizer.GetString(159058788);
										break;
						case Keys.H:
										result = Localizer.GetString(159058796);
										break;
						case Keys.I:
										result = Localizer.GetString(159058772);
										break;
						case Keys.J:
										result = Localizer.GetString(159058780);
										break;
						case Keys.K:
										result = Localizer.GetString(159058756);
										break;
						case Keys.L:
										result = Localizer.GetString(159058764);
										break;
						case Keys.M:
										result = Localizer.GetString(159058612);
										break;
						case Keys.N:
										result = Localizer.GetString(159058620);
										break;
						case Keys.O:
										result = Localizer.GetString(159058596);
										break;
						case Keys.P:
										result = Localizer.GetString(159058604);
										break;
						case Keys.Q:
										result = Localizer.GetString(159058580);
										break;
						case Keys.R:
										result = Localizer.GetString(159058588);
										break;
						case Keys.S:
										result = Localizer.GetString(159058564);
										break;
						case Keys.T:
										result = Localizer.GetString(159058572);
										break;
						case Keys.U:
										result = Localizer.GetString(159058676);
										break;
						case Keys.V:
										result = Localizer.GetString(159058684);
										break;
						case Keys.W:
										result = Localizer.GetString(159058660);
										break;
						case Keys.X:
										result = Localizer.GetString(159058668);
										break;
						case Keys.Y:
										result = Localizer.GetString(159058644);
										break;
						case Keys.Z:
										result = Localizer.GetString(159058652);
										break;
						default:
										result = string.Empty;
										break;
						}

						return result;
		}
	}
