/*
 * Builds and runs the title menu: a title, a subtitle picked at random, a hint block in the lower
 * right, and four buttons in a MenuPanel. Update advances the child widgets, computes a fade alpha
 * from elapsed time when StartFadeIn or StartFadeOut was called, and acts on the menu's choice by
 * switching screens or exiting. Draw renders every widget with that shared alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

// 主菜单面板
public sealed class MainMenuScreen
{
    // 标题文字和副标题文字
    private TextLabel titleLabel;
    private TextLabel subtitleLabel;

    // 右下角的提示文字
    private TextLabel hintLabel;

    // 菜单选项
    private MenuPanel menu;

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

    public MainMenuScreen(ScreenManager screenManager)
    {
        this.fadingIn = false;
        this.fadingOut = false;
        this.alpha = 1f;
        this.screenManager = screenManager;

        // 顶部标题
        this.titleLabel = new TextLabel(Textures.TitleFont, new Point(10, 10), Localizer.Get(159056293));
        this.titleLabel.SetCenteredX(250);

        // 随机选择一个副标题
        int choice = Debug.Random.Next(0, 9);
        string subtitle = string.Empty;

        // Any value other than 0 through 4 uses the default, so all remaining draws share one
        // subtitle.
        switch (choice)
        {
            case 0:
                subtitle = Localizer.Get(159057526);
                break;
            case 1:
                subtitle = Localizer.Get(159057500);
                break;
            case 2:
                subtitle = Localizer.Get(159057334);
                break;
            case 3:
                subtitle = Localizer.Get(159057307);
                break;
            case 4:
                subtitle = Localizer.Get(159057382);
                break;
            default:
                subtitle = Localizer.Get(159057359);
                break;
        }

        // The subtitle starts at the title's bottom edge, so it sits directly below the title, and
        // is then centered on the same x as the title.
        this.subtitleLabel = new TextLabel(Textures.SmallFont, new Point(this.titleLabel.GetLeft(), this.titleLabel.GetBottom()), subtitle);
        this.subtitleLabel.SetCenteredX(250);

        // 右下角的提示文字
        string hint = Localizer.Get(159057154) + Environment.NewLine + Localizer.Get(159057272) + Environment.NewLine + Localizer.Get(159057262);
        Vector2 hintSize = Textures.Fonts[Textures.HintFont.Name].MeasureString(hint);
        // Subtracting the measured size aligns the hint's right and bottom edges to 500 and 448; a
        // 200×60 hint is placed at (300, 388).
        this.hintLabel = new TextLabel(Textures.HintFont, new Point(500 - (int)hintSize.X, 448 - (int)hintSize.Y), hint);

        // 菜单按钮
        CenteredButton startButton = new CenteredButton(Textures.MenuFont, new Point(200, 300), Localizer.Get(159057220));
        CenteredButton optionsButton = new CenteredButton(Textures.MenuFont, new Point(200, 400), Localizer.Get(159057231));
        CenteredButton creditsButton = new CenteredButton(Textures.MenuFont, new Point(200, 400), Localizer.Get(159057085));
        CenteredButton exitButton = new CenteredButton(Textures.MenuFont, new Point(200, 500), Localizer.Get(159057067));

        // Items are added in order start, options, credits, exit, which is the order of the choice
        // values 0 to 3 handled in Update.
        this.menu = new MenuPanel(Textures.MenuFont, new Point(-84, 100));
        this.menu.AddItem(startButton);
        this.menu.AddItem(optionsButton);
        this.menu.AddItem(creditsButton);
        this.menu.AddItem(exitButton);
        this.menu.CenterItems(250, 225);
        this.choiceMade = false;
    }

    // 出场开始
    public void StartFadeIn(int seconds)
    {
        this.fadingIn = true;
        this.fadingOut = false;
        this.fadeElapsed = TimeSpan.Zero;
        // Alpha starts at 0, so a Draw before the next Update shows nothing.
        this.fadeDuration = TimeSpan.FromSeconds((double)seconds);
        this.alpha = 0f;
    }

    // 退场开始
    public void StartFadeOut(int seconds)
    {
        this.fadingOut = true;
        this.fadingIn = false;
        this.fadeElapsed = TimeSpan.Zero;
        this.fadeDuration = TimeSpan.FromSeconds((double)seconds);
        this.alpha = 0f;
    }

    // 更新的逻辑
    public void Update(GameTime gameTime, InputState input)
    {
        // choiceMade is cleared at the start of every Update.
        this.choiceMade = false;
        this.titleLabel.Update(gameTime, input);
        this.menu.Update(gameTime, input);
        this.subtitleLabel.Update(gameTime, input);
        this.hintLabel.Update(gameTime, input);
        // Alpha is reset to 1 on every frame and overwritten only while a fade is running.
        this.alpha = 1f;

        // 如果还在出场动画中
        if (this.fadingIn)
        {
            this.fadeElapsed += gameTime.ElapsedGameTime;

            // With a 2-second fade and 0.5 s elapsed, alpha is 0.25 when fading in and 0.75 when
            // fading out.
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
            case 0: // 开始游戏
                this.screenManager.SetLevelMode(LevelMode.Play);
                this.screenManager.GetPlayer().SetAnimation(AnimationKey.Start);
                this.screenManager.ChangeScreen(ScreenFactory.Game);
                // The menu is locked after starting the game, which the other choices do not do.
                this.menu.SetLocked(true);
                break;

            case 1: // 设置
                this.screenManager.SetLevelMode(LevelMode.Menu);
                this.screenManager.ChangeScreen(ScreenFactory.Options);
                break;

            case 2:
                this.screenManager.SetLevelMode(LevelMode.Menu);
                this.screenManager.ChangeScreen(ScreenFactory.Credits);
                break;

            case 3: // 退出游戏
                Debug.ExitGame();
                break;
        }
    }

    // 绘制的逻辑
    public void Draw(SpriteBatch spriteBatch)
    {
        this.titleLabel.Draw(spriteBatch, this.alpha);
        this.menu.Draw(spriteBatch, this.alpha);
        this.subtitleLabel.Draw(spriteBatch, this.alpha);
        this.hintLabel.Draw(spriteBatch, this.alpha);
    }
}
