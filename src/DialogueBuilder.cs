/*
 * Shows queued lines of text in a box beside the player. ShowMessage wraps a Dialogue's text,
 * sizes the box to it and places it next to the player's top body. Update then glides the box
 * toward the target set by PlaceAt, reveals the text one character at a time, holds it, and goes
 * idle so the next queued Dialogue is shown. A Dialogue with a kind instead waits for one key
 * press and binds that key to its input mode. DrawText paints the revealed lines with an outline
 * and shadow, and PickLine chooses a random remark for a game event.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public sealed class DialogueBuilder
{
    /// <summary>
    /// Holds the revealed prefix of each wrapped line. It is kept at the same count as lines, so
    /// lineIndex indexes both.
    /// </summary>
    private List<string> shownLines;
    private List<string> lines;
    private List<Dialogue> queue;
    /// <summary>
    /// Set while the shown dialogue asks for a key. It keeps the box up after the text is revealed,
    /// until one free key is pressed.
    /// </summary>
    private bool waitingForKey;
    private bool keyHandled;
    private Keys pressedKey;
    private InputMode inputMode;
    private int charDelay;
    public bool isIdle;
    public bool isRevealed;
    private int lineIndex;
    private int charIndex;
    private float lineHeight;
    private float scaledLineHeight;
    private TimeSpan elapsed;
    private Rectangle bounds;
    private Vector2 position;
    private Vector2 target;
    private float reserved;
    private Level level;
    /// <summary>
    /// Tracks keys already bound, so a pressed key that is taken can be refused. It starts from
    /// KeyUtil.GetBoundKeys and grows with each new binding.
    /// </summary>
    private List<Keys> usedKeys;
    private Dialogue current;

    public DialogueBuilder(Level level)
    {
        this.usedKeys = KeyUtil.GetBoundKeys();
        this.current = default(Dialogue);
        this.level = level;
        this.lines = new List<string>();
        this.shownLines = new List<string>();
        this.queue = new List<Dialogue>();
        // Starting idle lets the first Update show whatever has been queued.
        isIdle = true;
        this.waitingForKey = false;
        this.keyHandled = false;
        this.pressedKey = Keys.None;
    }

    public Point GetPosition()
    {
        return new Point(bounds.X, bounds.Y);
    }

    /// <summary>
    /// Update overwrites bounds.X and bounds.Y from position on every call, so this placement lasts
    /// only until the next Update.
    /// </summary>
    public void SetPosition(Point point)
    {
        bounds.X = point.X;
        bounds.Y = point.Y;
    }

    public Rectangle GetBounds()
    {
        return bounds;
    }

    public void ClearQueue()
    {
        queue.Clear();
    }

    /// <summary>
    /// The order below matters. bounds.Width must hold the dialogue's width before WrapText, which
    /// reads it to count characters per line and then resizes bounds to the wrapped text. The
    /// placement beside the player then uses that final size.
    /// </summary>
    public void ShowMessage(Dialogue dialogue)
    {
        this.current = dialogue;
        this.keyHandled = false;
        this.pressedKey = Keys.None;
        if (dialogue.HasKind)
        {
            this.waitingForKey = true;
            this.inputMode = dialogue.Kind;
        }
        else
        {
            this.waitingForKey = false;
        }
        this.lineHeight = this.GetFont().MeasureString(dialogue.GetText()).Y;
        this.scaledLineHeight = this.GetFont().MeasureString(dialogue.GetText()).Y * Textures.DialogueFont.LineScale;
        bounds = new Rectangle(0, 0, dialogue.GetWidth(), 10);
        this.lineIndex = 0;
        this.charIndex = 0;
        this.charDelay = 20;
        isIdle = false;
        isRevealed = false;
        this.lines.Clear();
        this.shownLines.Clear();
        this.WrapText(dialogue.GetText());
        this.elapsed = TimeSpan.Zero;
        if (dialogue.IsFlagged)
        {
            level.ChangeState(LevelMode.Dialogue);
        }

        // An animation of -1 leaves the player's current animation untouched.
        if (dialogue.GetAnimation() != -1)
        {
            level.GetPlayer().SetAnimationIndex(dialogue.GetAnimation());
        }

        // The box goes right of the player's frame, or left of it if it would pass the viewport's
        // right edge. It goes above the frame, or at the frame's top if it would pass the screen's
        // top. With the player at X 400, a 32-wide frame and a 200-wide box in a 600-wide
        // viewport, 416 + 200 > 600, so X = 384 - 200 = 184. Only position is set here; Update
        // then moves it toward target.
        Vector2 playerPosition = Coords.ToDisplay(level.GetPlayer().GetTopBody().GetPosition());
        int left = (int)(playerPosition.X - SpriteAnimations.FrameWidth / 2);
        int right = (int)(playerPosition.X + SpriteAnimations.FrameWidth / 2);
        int top = (int)(playerPosition.Y - SpriteAnimations.FrameHeight / 2);
        this.position.X = right;
        if (right + bounds.Width > Display.Viewport.Width)
        {
            this.position.X = left - bounds.Width;
        }

        this.position.Y = top - bounds.Height;
        if (top - bounds.Height < 0)
        {
            this.position.Y = top;
        }

        Audio2.Play(FrameFlag.Talk, false);
    }

    public void Enqueue(Dialogue dialogue)
    {
        this.queue.Add(dialogue);
    }

    public void EnqueueFirst(Dialogue dialogue)
    {
        this.queue.Insert(0, dialogue);
    }

    public SpriteFont GetFont()
    {
        return Textures.Fonts[Textures.DialogueFont.Name];
    }

    /// <summary>
    /// Sets where Update moves the box, using the same side rules as ShowMessage. The one
    /// difference is that a box above the screen's top snaps to Y 0 rather than to the frame's top.
    /// </summary>
    public void PlaceAt(Vector2 anchor)
    {
        int left = (int)(anchor.X - SpriteAnimations.FrameWidth / 2);
        int right = (int)(anchor.X + SpriteAnimations.FrameWidth / 2);
        int top = (int)(anchor.Y - SpriteAnimations.FrameHeight / 2);
        this.target.X = right;
        if (right + bounds.Width > Display.Viewport.Width)
        {
            this.target.X = left - bounds.Width;
        }

        this.target.Y = top - bounds.Height;
        if (top - bounds.Height < 0)
        {
            this.target.Y = 0f;
        }
    }

    /// <summary>
    /// Draws nothing while idle. Each line is first drawn in white at the four diagonal one-pixel
    /// offsets to form an outline, then in the shadow colour one pixel down-left, then in the text
    /// colour on top. Later draws cover earlier ones, so this order decides what shows.
    /// </summary>
    public void DrawText(SpriteBatch spriteBatch)
    {
        if (isIdle)
        {
            return;
        }

        Vector2 textPosition = new Vector2(this.GetPosition().X, this.GetPosition().Y);
        Vector2 shadowPosition = new Vector2(this.GetPosition().X - 1, this.GetPosition().Y + 1);
        Vector2 bottomRight = new Vector2(this.GetPosition().X + 1, this.GetPosition().Y + 1);
        Vector2 bottomLeft = new Vector2(this.GetPosition().X - 1, this.GetPosition().Y + 1);
        Vector2 topRight = new Vector2(this.GetPosition().X + 1, this.GetPosition().Y - 1);
        Vector2 topLeft = new Vector2(this.GetPosition().X - 1, this.GetPosition().Y - 1);
        foreach (string line in this.shownLines)
        {
            spriteBatch.DrawString(this.GetFont(), line, bottomRight, Color.White);
            spriteBatch.DrawString(this.GetFont(), line, bottomLeft, Color.White);
            spriteBatch.DrawString(this.GetFont(), line, topRight, Color.White);
            spriteBatch.DrawString(this.GetFont(), line, topLeft, Color.White);
            spriteBatch.DrawString(this.GetFont(), line, shadowPosition, Textures.DialogueFont.ShadowColor);
            spriteBatch.DrawString(this.GetFont(), line, textPosition, Textures.DialogueFont.TextColor);
            textPosition.Y += this.lineHeight;
            shadowPosition.Y += this.lineHeight;
            bottomLeft.Y += this.lineHeight;
            bottomRight.Y += this.lineHeight;
            topRight.Y += this.lineHeight;
            topLeft.Y += this.lineHeight;
        }
    }

    public void Update(GameTime gameTime, InputState input)
    {
        this.elapsed += gameTime.ElapsedGameTime;
        // Moves the box at 100 pixels per second along the direction to target and snaps it onto
        // the target once within 5 pixels. At 60 frames per second, each step is about 1.7 pixels.
        if (this.position != this.target)
        {
            float seconds = (float) gameTime.ElapsedGameTime.TotalSeconds;
            float angle = (float) Math.Atan2(this.target.Y - this.position.Y, this.target.X - this.position.X);
            this.position.X += (float) Math.Cos(angle) * 100f * seconds;
            this.position.Y += (float) Math.Sin(angle) * 100f * seconds;
            if (Vector2.Distance(this.position, this.target) < 5f)
            {
                this.position = this.target;
            }
        }

        bounds.X = (int) this.position.X;
        bounds.Y = (int) this.position.Y;
        // Key capture runs even while the text is still revealing, and it needs exactly one
        // pressed key. A key already bound puts the current dialogue back at the front, with the
        // Localizer.air message queued ahead of it. A free key becomes the primary binding for the
        // input mode and is added to usedKeys. Either way isIdle is set, so the check below shows
        // the next queued dialogue, if any, in this same call.
        if (this.waitingForKey)
        {
            List<Keys> keys = input.PressedKeys();
            if (keys.Count == 1)
            {
                if (this.usedKeys.Contains(keys[0]))
                {
                    this.EnqueueFirst(this.current);
                    this.EnqueueFirst(new Dialogue(150, Localizer.air(159082310)));
                    isIdle = true;
                }
                else
                {
                    KeyUtil.SetPrimaryBinding(this.inputMode, keys[0]);
                    this.usedKeys.Add(keys[0]);
                    this.waitingForKey = false;
                    isIdle = true;
                }
            }
        }

        if (isIdle)
        {
            if (this.queue.Count == 0)
            {
                return;
            }

            this.ShowMessage(this.queue[0]);
            this.queue.RemoveAt(0);
            return;
        }

        // Once revealed, a dialogue that is not waiting for a key stays one second per wrapped
        // line, with a minimum of 2. One line holds 2 seconds and four lines hold 4. The clock
        // starts when the last character appears, since elapsed is reset there; RevealAll does not
        // reset it.
        if (this.isRevealed)
        {
            if (!this.waitingForKey)
            {
                int delay = 2;
                if (this.lines.Count > 1)
                {
                    delay = this.lines.Count;
                }

                if (this.elapsed > TimeSpan.FromSeconds((double) delay))
                {
                    isIdle = true;
                    return;
                }
            }
        }
        else if (this.elapsed > TimeSpan.FromMilliseconds((double) this.charDelay))
        {
            this.elapsed -= TimeSpan.FromMilliseconds((double) this.charDelay);
            string fullLine = this.lines[this.lineIndex];
            string shownLine = this.shownLines[this.lineIndex];
            if (shownLine.Length < fullLine.Length)
            {
                this.charIndex++;
                shownLine = fullLine.Substring(0, this.charIndex);
                this.shownLines[this.lineIndex] = shownLine;
                if (shownLine.Length >= fullLine.Length)
                {
                    this.lineIndex++;
                    this.charIndex = 0;
                    if (this.lineIndex >= this.lines.Count)
                    {
                        this.isRevealed = true;
                        this.elapsed = TimeSpan.Zero;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows every line at once and marks the text revealed, so Update skips the character reveal
    /// and only counts the hold time.
    /// </summary>
    public void RevealAll()
    {
        for (int i = 0; i < this.lines.Count; i++)
        {
            this.shownLines[i] = this.lines[i];
        }

        this.lineIndex = this.lines.Count;
        this.isRevealed = true;
    }

    /// <summary>
    /// Wraps by character count, not pixels: maxChars is the box width divided by the width of one
    /// measured sample string. A word that would push the line past maxChars, or either of two
    /// marker words, ends the line first, and marker words are never added themselves. With
    /// maxChars 20, a line of 18 characters plus the word "again" gives 23 &gt; 20, so a new line
    /// starts. Text splits into paragraphs on each character of Environment.NewLine separately, and
    /// each paragraph ends a line.
    /// </summary>
    private void WrapText(string text)
    {
        int charWidth = (int) GetFont().MeasureString(Localizer.air(159082153)).X;
        int maxChars = bounds.Width / charWidth;
        string line = string.Empty;
        string joined = string.Empty;
        string[] paragraphs = text.Split(Environment.NewLine.ToCharArray());
        foreach (string paragraph in paragraphs)
        {
            string[] words = paragraph.Split(' ');
            foreach (string word in words)
            {
                if (word.Length + line.Length > maxChars || word == Localizer.air(159082129) || word == Localizer.air(159082137))
                {
                    if (line == string.Empty)
                    {
                        line = Localizer.air(159080850);
                    }

                    lines.Add(line);
                    if (joined == string.Empty)
                    {
                        joined = line;
                    }
                    else
                    {
                        joined = joined + Environment.NewLine + line;
                    }

                    line = string.Empty;
                }

                if (word != Localizer.air(159082129) && word != Localizer.air(159082137))
                {
                    // Every stored line ends with a space.
                    line += word + ' ';
                }
            }

            // A marker word that ends the paragraph leaves the line empty, and Update could never
            // reveal an empty line, so it takes the same stand-in as a forced break does.
            if (line == string.Empty)
            {
                line = Localizer.air(159080850);
            }

            lines.Add(line);
            if (joined == string.Empty)
            {
                joined = line;
            }
            else
            {
                joined = joined + Environment.NewLine + line;
            }

            line = string.Empty;
        }

        // Puts one empty entry in shownLines per wrapped line, so the reveal starts from nothing.
        this.shownLines.Clear();
        foreach (string unused in lines)
        {
            this.shownLines.Add(string.Empty);
        }

        {
            // The box takes the measured size of the wrapped text, with its lines joined by
            // newlines. This replaces the dialogue width that was used for wrapping.
            Vector2 size = GetFont().MeasureString(joined);
            bounds.Width = (int) size.X;
            bounds.Height = (int) size.Y;
        }
    }

    /// <summary>
    /// Tracks the last event per level in Debug.LastLevel and Debug.LastEvent. The first event
    /// after a level change resets that record and never counts as a repeat. A repeated kind has a
    /// one-in-two chance of a generic line from seven choices, the last being the shared default
    /// entry; otherwise a kind-specific line is picked. Every result is built with 150 and true.
    /// </summary>
    public static Dialogue PickLine(EventKind kind, int levelId)
    {
        int choice = 0;
        bool repeated = false;
        if (levelId != Debug.LastLevel)
        {
            Debug.LastEvent = EventKind.None;
            Debug.LastLevel = levelId;
        }
        else
        {
            repeated = Debug.LastEvent == kind;
            Debug.LastEvent = kind;
        }

        if (repeated && Debug.Random.Next(0, 2) == 0)
        {
            choice = Debug.Random.Next(0, 7);
            switch (choice)
            {
                case 0:
                    return new Dialogue(150, Localizer.air(159082114), true);
                case 1:
                    return new Dialogue(150, Localizer.air(159082223), true);
                case 2:
                    return new Dialogue(150, Localizer.air(159082025), true);
                case 3:
                    return new Dialogue(150, Localizer.air(159082063), true);
                case 4:
                    return new Dialogue(150, Localizer.air(159081884), true);
                case 5:
                    return new Dialogue(150, Localizer.air(159081950), true);
                default:
                    return new Dialogue(150, Localizer.air(159081737), true);
            }
        }

        switch (kind)
        {
            case EventKind.Stuck:
            {
                // Rolls of 4 and 5 give the default line, so 2 rolls in 6 do.
                choice = Debug.Random.Next(0, 6);
                switch (choice)
                {
                    case 0:
                        return new Dialogue(150, Localizer.air(159081802), true);
                    case 1:
                        return new Dialogue(150, Localizer.air(159081620), true);
                    case 2:
                        return new Dialogue(150, Localizer.air(159081708), true);
                    case 3:
                        return new Dialogue(150, Localizer.air(159081534), true);
                    default:
                        return new Dialogue(150, Localizer.air(159081737), true);
                }
            }

            case EventKind.Died:
            {
                // Rolls of 2, 4 and 11 fall to default, so 3 rolls in 12 give the default line.
                choice = Debug.Random.Next(0, 12);
                switch (choice)
                {
                    case 0:
                        return new Dialogue(150, Localizer.air(159081555), true);
                    case 1:
                        return new Dialogue(150, Localizer.air(159083430), true);
                    case 3:
                        return new Dialogue(150, Localizer.air(159083483), true);
                    case 5:
                        return new Dialogue(150, Localizer.air(159083322), true);
                    case 6:
                        return new Dialogue(150, Localizer.air(159083270), true);
                    case 7:
                        return new Dialogue(150, Localizer.air(159083352), true);
                    case 8:
                        return new Dialogue(150, Localizer.air(159083187), true);
                    case 9:
                        return new Dialogue(150, Localizer.air(159083168), true);
                    case 10:
                        return new Dialogue(150, Localizer.air(159083148), true);
                    default:
                        return new Dialogue(150, Localizer.air(159081737), true);
                }
            }

            case EventKind.Hurt:
            {
                // A roll of 5 gives the default line. Case 4 uses the same entry as case 8 of Died
                // and case 4 of Fell.
                choice = Debug.Random.Next(0, 6);
                switch (choice)
                {
                    case 0:
                        return new Dialogue(150, Localizer.air(159083228), true);
                    case 1:
                        return new Dialogue(150, Localizer.air(159083053), true);
                    case 2:
                        return new Dialogue(150, Localizer.air(159083103), true);
                    case 3:
                        return new Dialogue(150, Localizer.air(159082890), true);
                    case 4:
                        return new Dialogue(150, Localizer.air(159083187), true);
                    default:
                        return new Dialogue(150, Localizer.air(159081737), true);
                }
            }

            case EventKind.Fell:
            {
                choice = Debug.Random.Next(0, 6);
                switch (choice)
                {
                    case 0:
                        return new Dialogue(150, Localizer.air(159082951), true);
                    case 1:
                        return new Dialogue(150, Localizer.air(159082879), true);
                    case 2:
                        return new Dialogue(150, Localizer.air(159082656), true);
                    case 3:
                        return new Dialogue(150, Localizer.air(159082722), true);
                    case 4:
                        return new Dialogue(150, Localizer.air(159083187), true);
                    default:
                        return new Dialogue(150, Localizer.air(159081737), true);
                }
            }

            default:
                return new Dialogue(150, Localizer.air(159081737), true);
        }
    }
}
