/*
 * Runs the options screen, which is used both from the main menu and as the in-game pause menu,
 * selected by isPauseMenu. The constructor fills a MenuPanel with volume selectors, an optional
 * font-size selector, blank placeholder rows and close/exit buttons, all seeded from the Features
 * settings. Update advances the widgets, computes a fade alpha and handles the close and exit
 * choices. Those choices resume the game, return to the main menu, quit to the menu or exit, and
 * each one calls SaveSettings, which writes the selectors back to Features and persists them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

// 游戏内菜单面板
internal sealed class OptionsScreen
{
    // 用于渲染的文字（和标题）
    private TextLabel titleLabel;
    private TextLabel hintLabel;

    // 菜单选项
    private MenuPanel menu;

    // 设置选择器
    private CycleSelector soundSelector;
    private CycleSelector musicSelector;
    private CycleSelector fontSizeSelector;

    // 屏幕管理器
    private ScreenManager screenManager;

    // 是否出场
    private bool fadingIn;

    // 出场动画时间
    private TimeSpan fadeDuration;
    private TimeSpan fadeElapsed;

    // 是否退场
    private bool fadingOut;

    // 淡入/淡出用的透明度
    private float alpha;

    // 本帧是否做出了选择
    public bool choiceMade;

    // 是否是暂停的菜单
    private bool isPauseMenu;

    // 构造时，给定场景，并赋值暂停菜单标志
    public OptionsScreen(ScreenManager screenManager, bool isPauseMenu)
    {
        this.fadingIn = false;
        this.fadingOut = false;
        this.alpha = 1.0f;
        this.screenManager = screenManager;
        // isPauseMenu decides both whether the exit button is added and what the close and exit
        // choices do.
        this.isPauseMenu = isPauseMenu;

        // 顶部文字方块
        this.titleLabel = new TextLabel(Textures.TitleFont, new Point(10, 10), Localizer.Get(159057231));

        // 随机选择一个底部文字
        int choice = Debug.Random.Next(0, 4);
        string bottom = string.Empty;

        // Any value other than 0 or 1 uses the default text pair.
        switch (choice)
        {
            case 0:
                bottom = Localizer.Get(159057046) + Environment.NewLine + Localizer.Get(159057147);
                break;
            case 1:
                bottom = Localizer.Get(159057111) + Environment.NewLine + Localizer.Get(159056929);
                break;
            default:
                bottom = Localizer.Get(159056918) + Environment.NewLine + Localizer.Get(159057017);
                break;
        }

        // The hint is placed at the title's bottom edge, directly below the title.
        this.hintLabel = new TextLabel(Textures.SmallFont, new Point(10, this.titleLabel.GetBottom()), bottom);

        // 选项列表
        List<string> levels = new List<string>();
        levels.Add(Localizer.Get(159056984));
        levels.Add(Localizer.Get(159063198));
        levels.Add(Localizer.Get(159080948));
        levels.Add(Localizer.Get(159063174));
        levels.Add(Localizer.Get(159056962));
        levels.Add(Localizer.Get(159056970));
        levels.Add(Localizer.Get(159058866));
        levels.Add(Localizer.Get(159058874));
        levels.Add(Localizer.Get(159058850));
        levels.Add(Localizer.Get(159058858));
        levels.Add(Localizer.Get(159058834));
        // The levels list has eleven entries (indexes 0–10), one for each volume step from 0 to 1.
        List<string> sizes = new List<string>();
        sizes.Add(Localizer.Get(159058843));
        sizes.Add(Localizer.Get(159058826));

        // 菜单选项
        this.soundSelector = new CycleSelector(Textures.MenuFont, Point.Zero, Localizer.Get(159058939), levels);
        // The volume is stored as a fraction and shown as a step; a volume of 0.5 selects index 5.
        this.soundSelector.SelectedIndex = (int)(Features.SoundVolume * 10f);
        this.musicSelector = new CycleSelector(Textures.MenuFont, Point.Zero, Localizer.Get(159058897), levels);
        this.musicSelector.SelectedIndex = (int)(Features.MusicVolume * 10f);
        this.fontSizeSelector = new CycleSelector(Textures.MenuFont, Point.Zero, Localizer.Get(159058887), sizes);
        // The font-size selector is always created and seeded, even when it is not added to the
        // menu.
        this.fontSizeSelector.SelectedIndex = Features.FontSize;

        TextButton closeButton = new TextButton(Textures.MenuFont, Point.Zero, Localizer.Get(159056309));
        TextButton exitButton = new TextButton(Textures.MenuFont, Point.Zero, Localizer.Get(159058749));

        this.menu = new MenuPanel(Textures.MenuFont, new Point(125, 175));
        this.menu.AddItem(this.soundSelector);
        this.menu.AddItem(this.musicSelector);

        // 根据设置决定是否显示第三个选择器，否则用空行占位
        if(Features.FontSizeSelectable)
        {
            // Whether this row is the selector or a blank label, it fills the same slot, so the
            // rows after it keep their positions.
            this.menu.AddItem(this.fontSizeSelector);
        }
        else
        {
            this.menu.AddItem(new TextLabel(Textures.MenuFont, Point.Zero, Localizer.Get(159080850)));
        }

        // These five placeholders fill the rows after the first three. Counting items from zero in
        // the order added, the close button lands at 8 and exit at 9, the values handled in
        // Update's switch; changing the number of rows shifts those values.
        this.menu.AddItem(new TextLabel(Textures.MenuFont, Point.Zero, Localizer.Get(159080850)));
        this.menu.AddItem(new TextLabel(Textures.MenuFont, Point.Zero, Localizer.Get(159080850)));
        this.menu.AddItem(new TextLabel(Textures.MenuFont, Point.Zero, Localizer.Get(159080850)));
        this.menu.AddItem(new TextLabel(Textures.MenuFont, Point.Zero, Localizer.Get(159080850)));
        this.menu.AddItem(new TextLabel(Textures.MenuFont, Point.Zero, Localizer.Get(159080850)));

        // 关闭菜单按钮
        this.menu.AddItem(closeButton);

        // 只有暂停菜单才有退出按钮
        if(isPauseMenu)
            this.menu.AddItem(exitButton);

        closeButton.SetCenteredX(250);
        // Centering is applied to the exit button even when it was not added to the menu.
        exitButton.SetCenteredX(250);
        this.choiceMade = false;
    }

    // 出场开始
    public void StartFadeIn(int seconds)
    {
        // Unlike the main menu, starting a fade does not set alpha to 0 here; the next Update
        // computes it.
        this.fadingIn = true;
        this.fadingOut = false;
        this.fadeElapsed = TimeSpan.Zero;
        this.fadeDuration = TimeSpan.FromSeconds((double)seconds);
    }

    // 退场开始
    public void StartFadeOut(int seconds)
    {
        this.fadingOut = true;
        this.fadingIn = false;
        this.fadeElapsed = TimeSpan.Zero;
        this.fadeDuration = TimeSpan.FromSeconds((double)seconds);
    }

    // 更新的逻辑
    public void Update(GameTime gameTime, InputState input)
    {
        this.choiceMade = false;
        this.titleLabel.Update(gameTime, input);
        this.hintLabel.Update(gameTime, input);
        this.menu.Update(gameTime, input);
        // Alpha is reset to 1 on every frame and overwritten only while a fade is running.
        this.alpha = 1f;

        // 如果还在出场动画中
        if (this.fadingIn)
        {
            this.fadeElapsed += gameTime.ElapsedGameTime;

            if (this.fadeElapsed > this.fadeDuration)
            {
                // 出场动画结束
                this.fadingIn = false;
            }
            else
            {
                // 逐渐淡入
                this.alpha = (float)(this.fadeElapsed.TotalSeconds / this.fadeDuration.TotalSeconds);
            }
        }
        else if (this.fadingOut)
        {
            this.fadeElapsed += gameTime.ElapsedGameTime;

            // 退场动画结束
            if (this.fadeElapsed > this.fadeDuration)
            {
                this.fadingOut = false;
            }
            else
            {
                // 逐渐淡出
                this.alpha = 1f - (float)(this.fadeElapsed.TotalSeconds / this.fadeDuration.TotalSeconds);
            }
        }

        switch (this.menu.GetChoice())
        {
            // Close resumes the game from the pause menu, or returns to the main menu otherwise;
            // both paths save the settings.
            case 8: // 关闭菜单

                // 如果是游戏中按ESC出现的暂停菜单
                if (this.isPauseMenu)
                {
                    // 继续游戏
                    Debug.ResumeGame();

                    // 保存设置
                    this.SaveSettings();
                }
                else
                {
                    // 回到主菜单
                    this.screenManager.SetLevelMode(LevelMode.Menu);
                    this.screenManager.ChangeScreen(ScreenFactory.MainMenu);

                    // 保存设置
                    this.SaveSettings();
                }
                break;

            // The exit button is added only for the pause menu; from there this choice quits to
            // the menu and then saves the settings.
            case 9: // 退出

                // 如果是游戏中按ESC出现的暂停菜单
                if (this.isPauseMenu)
                {
                    // 退出按钮
                    Debug.QuitToMenu();

                    // 保存设置
                    this.SaveSettings();
                }
                else
                {
                    Debug.ExitGame();

                    // 保存设置
                    this.SaveSettings();
                }
                break;
        }
    }

    // 关闭菜单时，设定一下常用变量，并保存到文件中
    public void SaveSettings()
    {
        // An index of 7 becomes 0.7. ApplyVolume runs once both volumes are stored.
        Features.SoundVolume = this.soundSelector.SelectedIndex * 0.1f;
        Features.MusicVolume = this.musicSelector.SelectedIndex * 0.1f;
        Audio2.ApplyVolume();
        // The font size is written back even when its selector is hidden; it then still holds the
        // index loaded from Features.FontSize, so the stored value is unchanged.
        Features.FontSize = this.fontSizeSelector.SelectedIndex;
        // Saving runs after all the fields are assigned, so everything is persisted together.
        Features.Save();
    }

    // 绘制的逻辑
    public void Draw(SpriteBatch spriteBatch)
    {
        // Every widget is drawn with the same alpha, so the whole screen fades as one.
        this.titleLabel.Draw(spriteBatch, this.alpha);
        this.menu.Draw(spriteBatch, this.alpha);
        this.hintLabel.Draw(spriteBatch, this.alpha);
    }
}
