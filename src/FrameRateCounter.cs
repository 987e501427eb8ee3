using System;
using Microsoft.Xna.Framework;

/// <summary>
/// Maintains count of frames drawn each second to monitor performance.
/// </summary>
public sealed class FrameRateCounter
{
  int frameCounter;
  int frameRate;
  int frameRateSum;
  int frameRateCount;
  TimeSpan frameTimer;

  public FrameRateCounter()
  {
    this.frameCounter = 0;
    this.frameRate = 0;
    this.frameRateSum = 0;
    this.frameRateCount = 0;
    this.frameTimer = TimeSpan.Zero;
  }

  /// <summary>
  /// Call for each frame drawn
  /// </summary>
  /// <param name="gameTime"></param>
  public void Update(GameTime gameTime)
  {
    this.frameCounter++;
    this.frameTimer = this.frameTimer + gameTime.ElapsedGameTime;

    // once a full second has passed
    if (this.frameTimer > TimeSpan.FromSeconds(1d))
    {
      // Subtract rather than zero so time past one second carries into the next window: 1.02s
      // leaves 0.02s. The test is strict, so exactly 1s waits for one more frame.
      this.frameTimer = this.frameTimer - TimeSpan.FromSeconds(1d);

      // collect 1 second frame rate
      this.frameRate = this.frameCounter;
      // Sum and count cover every second since construction, so the average spans the whole run.
      this.frameRateSum += this.frameRate;
      this.frameRateCount++;

      // reset for next second
      this.frameCounter = 0;
    }
  }

  /// <summary>
  /// Get the colour to print the frame rate based on value.
  /// Green => performing ok, no noticible effect on player
  /// Yellow => performing poorly, getting noticible is slowdown
  /// Red => performing unacceptably, feels terrible for player
  /// </summary>
  /// <returns></returns>
  public Color GetStatusColor()
  {
    int avgFrameRate = 0;
    if (this.frameRateCount != 0)
    {
      // Integer division truncates: a sum of 89 over 2 seconds gives 44, which is Yellow.
      avgFrameRate = this.frameRateSum / this.frameRateCount;
    }

    // Until the first full second the average stays 0, so the colour starts Red.
    if (avgFrameRate < 25)
    {
      return Color.Red;
    }
    else if (avgFrameRate < 45)
    {
      return Color.Yellow;
    }
    else
    {
      return Color.LimeGreen;
    }
  }

  /// <summary>
  /// Prints 1 second frame rate, and average frame rate (since start) on each newline.
  /// </summary>
  /// <returns></returns>
  public string GetReport()
  {
    // Same truncating average; reports 0 until a second has passed.
    int avgFrameRate = 0;
    if (this.frameRateCount != 0)
    {
      avgFrameRate = this.frameRateSum / this.frameRateCount;
    }
    
    string s = "Current:" + this.frameRate.ToString() + Environment.NewLine;
    s = s + "Average:" + avgFrameRate.ToString() + Environment.NewLine;
    return s;
  }
}
