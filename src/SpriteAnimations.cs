/*
 * Builds the animation sets for sprites cut from a grid of FrameWidth by FrameHeight cells on
 * Textures.SpriteSheet, plus a one-region set on Textures.Placeholder. Each builder creates a new
 * AnimationSet. It fills AnimationTrack objects with KeyFrame entries, each holding a sheet
 * rectangle, a display time and sometimes a FrameFlag. It sets looping on most tracks and
 * registers each track under an AnimationKey. Cells are written as column * FrameWidth and row *
 * FrameHeight, so the two static sizes are read at each call and must match the sheet layout
 * before a builder runs. The builders share nothing else, so they can be called in any order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Holds no state besides the two public size fields. Every call to a builder makes its own tracks
/// and frames, so objects built by one call are not reused by another; only the texture references
/// are shared.
/// </summary>
public static class SpriteAnimations {
	/// <summary>
	/// Frame width
	/// </summary>
	public static int FrameWidth = 44;
	/// <summary>
	/// Frame height
	/// </summary>
	public static int FrameHeight = 69;

	/// <summary>
	/// Builds the largest set: Appear, Hit, Turn, Idle, WalkRight, WalkLeft and Fly. Timings are
	/// TimeSpan locals declared once and shared by many KeyFrame entries; TimeSpan is a value type,
	/// so each frame holds its own copy.
	/// </summary>
	public static AnimationSet BuildMainAnimations() {
		AnimationSet danceAnimation = new AnimationSet();
		// normalSpeed and fiveSec are both 5 s, subNormaL is 3 s, midFast is 1 s, halfSec is 500
		// ms, mid is 100 ms, and fast and midSlow are both 50 ms. Read the numbers, not the names,
		// when retiming a frame.
		var normalSpeed = TimeSpan.FromSeconds(5);
		var fast = TimeSpan.FromMilliseconds(50);
		var subNormaL = TimeSpan.FromSeconds(3);
		var midFast = TimeSpan.FromSeconds(1);
		var mid = TimeSpan.FromMilliseconds(100);
		var midSlow = TimeSpan.FromMilliseconds(50);
		var halfSec = TimeSpan.FromMilliseconds(500);
		var fiveSec = TimeSpan.FromSeconds(5);
		//animation preparation
		//frame 0
		var normal = new AnimationTrack(Textures.SpriteSheet);
		// A bare FrameHeight means row 1, so this rectangle is (0, 69, 44, 69). Turn uses the same
		// shorthand.
		normal.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, FrameHeight, FrameWidth, FrameHeight), normalSpeed));
		normal.SetLoop(false);
		danceAnimation.AddFrameGroup(AnimationKey.Appear, normal);

		// Hit plays column 7 through rows 0, 1, 2 and 3, then back down to row 0, seven frames in
		// all. The row 3 frame holds for halfSec, so one pass takes 6 × 100 + 500 = 1100 ms.
		var flails = new AnimationTrack(Textures.SpriteSheet);
		flails.SetLoop(false);
		flails.AddFrame(new KeyFrame(new Rectangle(7*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), mid));
		flails.AddFrame(new KeyFrame(new Rectangle(7*FrameWidth, 1*FrameHeight, FrameWidth, FrameHeight), mid));
		flails.AddFrame(new KeyFrame(new Rectangle(7*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), mid));
		flails.AddFrame(new KeyFrame(new Rectangle(7*FrameWidth, 3*FrameHeight, FrameWidth, FrameHeight), halfSec));
		flails.AddFrame(new KeyFrame(new Rectangle(7*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), mid));
		flails.AddFrame(new KeyFrame(new Rectangle(7*FrameWidth, 1*FrameHeight, FrameWidth, FrameHeight), mid));
		flails.AddFrame(new KeyFrame(new Rectangle(7*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), mid));
		danceAnimation.AddFrameGroup(AnimationKey.Hit, flails);

		// Turn plays twelve frames once, 2950 ms in all. The first five take 500 + 50 + 50 + 50 +
		// 1000, six 50 ms frames follow, and a final 1000 ms rests on cell (0,0). The opening
		// frames alternate between cell (5,0) and cell (0,1).
		var turnAround = new AnimationTrack(Textures.SpriteSheet);
		// Pause is on the first and sixth frames and Resume on the fifth. Each flag belongs to its
		// KeyFrame, so reordering frames moves the flags with them.
		turnAround.AddFrame(new KeyFrame(new Rectangle(5*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), halfSec, FrameFlag.Pause));
		turnAround.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, FrameHeight, FrameWidth, FrameHeight), midSlow));
		turnAround.AddFrame(new KeyFrame(new Rectangle(5*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), fast));
		turnAround.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, FrameHeight, FrameWidth, FrameHeight), midSlow));
		turnAround.AddFrame(new KeyFrame(new Rectangle(5*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), midFast, FrameFlag.Resume));
		turnAround.AddFrame(new KeyFrame(new Rectangle(5*FrameWidth, FrameHeight, FrameWidth, FrameHeight), midSlow, FrameFlag.Pause));
		turnAround.AddFrame(new KeyFrame(new Rectangle(5*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), midSlow));
		turnAround.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), midSlow));
		turnAround.AddFrame(new KeyFrame(new Rectangle(6*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), midSlow));
		turnAround.AddFrame(new KeyFrame(new Rectangle(6*FrameWidth, 1*FrameHeight, FrameWidth, FrameHeight), midSlow));
		turnAround.AddFrame(new KeyFrame(new Rectangle(6*FrameWidth, FrameHeight, FrameWidth, FrameHeight), midSlow));
		turnAround.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), midFast));
		turnAround.SetLoop(false);
		danceAnimation.AddFrameGroup(AnimationKey.Turn, turnAround);

		// Idle is an AnimationController holding four tracks rather than a single track. The one
		// idleTrack variable is reassigned after each AddTrack, so each registered track is a
		// separate object.
		var idle = new AnimationController(Textures.SpriteSheet);
		var idleTrack = new AnimationTrack(Textures.SpriteSheet);
		idleTrack.SetLoop(false);
		// First idle track: the resting cell (0,0) for 5 s.
		idleTrack.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), normalSpeed));
		idle.AddTrack(idleTrack);
		idleTrack = new AnimationTrack(Textures.SpriteSheet);
		idleTrack.SetLoop(false);
		// Second idle track: the same cell for 3 s.
		idleTrack.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), subNormaL));
		idle.AddTrack(idleTrack);
		idleTrack = new AnimationTrack(Textures.SpriteSheet);
		idleTrack.SetLoop(false);
		// Third idle track: row 2, columns 1 to 4 and back, 50 ms per frame except the 3 s hold on
		// column 4. One pass is 4 × 50 + 3000 + 3 × 50 = 3350 ms.
		idleTrack.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), fast));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(1*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), fast));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(2*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), fast));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(3*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), fast));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(4*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), subNormaL));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(3*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), fast));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(2*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), fast));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(1*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), fast));
		idle.AddTrack(idleTrack);
		idleTrack = new AnimationTrack(Textures.SpriteSheet);
		idleTrack.SetLoop(false);
		// Fourth idle track: a symmetric run around cell (0,2), which holds for 3 s, with two 100
		// ms frames on either side, 3400 ms in all.
		idleTrack.AddFrame(new KeyFrame(new Rectangle(6*FrameWidth, 1*FrameHeight, FrameWidth, FrameHeight), mid));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(5*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), mid));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(0*FrameWidth, 2*FrameHeight, FrameWidth, FrameHeight), subNormaL));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(5*FrameWidth, 0*FrameHeight, FrameWidth, FrameHeight), mid));
		idleTrack.AddFrame(new KeyFrame(new Rectangle(6*FrameWidth, 1*FrameHeight, FrameWidth, FrameHeight), mid));
		idle.AddTrack(idleTrack);
		danceAnimation.AddFrameGroup(AnimationKey.Idle, idle);

		// This track is stored under WalkRight. It makes no SetLoop call, so looping stays at
		// AnimationTrack's default. Its three row 1 frames take 100 + 100 + 5000 = 5200 ms, and
		// the first frame carries FrameFlag.Sound.
		var painting = new AnimationTrack(Textures.SpriteSheet);
		painting.AddFrame(new KeyFrame(new Rectangle(2*FrameWidth, 1*FrameHeight, FrameWidth, FrameHeight), mid, FrameFlag.Sound));
		painting.AddFrame(new KeyFrame(new Rectangle(3*FrameWidth, 1*FrameHeight, FrameWidth, FrameHeight), mid));
		painting.AddFrame(new KeyFrame(new Rectangle(4*FrameWidth, 1*FrameHeight, FrameWidth, FrameHeight), fiveSec));
		danceAnimation.AddFrameGroup(AnimationKey.WalkRight, painting);

		AnimationTrack walk = new AnimationTrack(Textures.SpriteSheet);
		// This group passes true to SetLoop, unlike the earlier groups in this method, which
		// pass false.
		walk.SetLoop(true);
		// Eight 100 ms frames cover columns 1 to 4 of rows 0 and 1, so one loop takes 800 ms. The
		// Step flags sit on the first frame of each row, 400 ms apart.
		var shortTime = TimeSpan.FromMilliseconds(100);
		walk.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 0 * FrameHeight, FrameWidth, FrameHeight), shortTime, FrameFlag.Step));
		walk.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 0 * FrameHeight, FrameWidth, FrameHeight), shortTime));
		walk.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 0 * FrameHeight, FrameWidth, FrameHeight), shortTime));
		walk.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 0 * FrameHeight, FrameWidth, FrameHeight), shortTime));
		walk.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 1 * FrameHeight, FrameWidth, FrameHeight), shortTime, FrameFlag.Step));
		walk.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 1 * FrameHeight, FrameWidth, FrameHeight), shortTime));
		walk.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 1 * FrameHeight, FrameWidth, FrameHeight), shortTime));
		walk.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 1 * FrameHeight, FrameWidth, FrameHeight), shortTime));
		danceAnimation.AddFrameGroup(AnimationKey.WalkLeft, walk);


		// Fly loops eight 200 ms frames in columns 8 and 9, 1600 ms per loop. Start is on the
		// first frame only, and Step is on the second and fifth. That puts the two Step frames 600
		// ms apart within a pass and 1000 ms apart across the loop boundary.
		AnimationTrack flyBooster = new AnimationTrack(Textures.SpriteSheet);
		flyBooster.SetLoop(true);
		var fastTime = TimeSpan.FromMilliseconds(200);
		flyBooster.AddFrame(new KeyFrame(new Rectangle(8 * FrameWidth, 0 * FrameHeight, FrameWidth, FrameHeight), fastTime, FrameFlag.Start));
		flyBooster.AddFrame(new KeyFrame(new Rectangle(8 * FrameWidth, 2 * FrameHeight, FrameWidth, FrameHeight), fastTime, FrameFlag.Step));
		flyBooster.AddFrame(new KeyFrame(new Rectangle(8 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), fastTime));
		flyBooster.AddFrame(new KeyFrame(new Rectangle(9 * FrameWidth, 0 * FrameHeight, FrameWidth, FrameHeight), fastTime));
		flyBooster.AddFrame(new KeyFrame(new Rectangle(9 * FrameWidth, 1 * FrameHeight, FrameWidth, FrameHeight), fastTime, FrameFlag.Step));
		flyBooster.AddFrame(new KeyFrame(new Rectangle(9 * FrameWidth, 2 * FrameHeight, FrameWidth, FrameHeight), fastTime));
		flyBooster.AddFrame(new KeyFrame(new Rectangle(9 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), fastTime));
		flyBooster.AddFrame(new KeyFrame(new Rectangle(8 * FrameWidth, 1 * FrameHeight, FrameWidth, FrameHeight), fastTime));
		danceAnimation.AddFrameGroup(AnimationKey.Fly, flyBooster);
		// Called with only the Idle key after every track is added. The short and placeholder
		// builders end the same way; the trap builder does not.
		danceAnimation.AddFrameGroup(AnimationKey.Idle);
		return danceAnimation;
	}

	/// <summary>
	/// Builds a four-key set, mostly from row 3 (y = 207): Idle, Appear, WalkRight and WalkLeft.
	/// </summary>
	public static AnimationSet BuildShortAnimations() {
		var animation = new AnimationSet();
		var idle = new AnimationTrack(Textures.SpriteSheet);
		var longTime = TimeSpan.FromSeconds(5);
		// Idle loops a single 5 s frame, cell (0,3) at (0, 207).
		idle.SetLoop(true);
		idle.AddFrame(new KeyFrame(new Rectangle(0 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), longTime));
		animation.AddFrameGroup(AnimationKey.Idle, idle);

		var appear = new AnimationTrack(Textures.SpriteSheet);
		appear.SetLoop(false);
		// Appear plays once on cell (6,2) at (264, 138), which comes from row 2 rather than row 3.
		appear.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 2 * FrameHeight, FrameWidth, FrameHeight), longTime));
		animation.AddFrameGroup(AnimationKey.Appear, appear);

		// WalkRight and WalkLeft hold identical frame lists: row 3, columns 1 to 4, 100 ms each,
		// 400 ms per loop. The two tracks do not differ in any frame or timing.
		var walkRight = new AnimationTrack(Textures.SpriteSheet);
		var rightTime = TimeSpan.FromMilliseconds(100);
		walkRight.SetLoop(true);
		walkRight.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), rightTime));
		walkRight.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), rightTime));
		walkRight.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), rightTime));
		walkRight.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), rightTime));
		animation.AddFrameGroup(AnimationKey.WalkRight, walkRight);

		var walkLeft = new AnimationTrack(Textures.SpriteSheet);
		walkLeft.SetLoop(true);
		var leftTime = TimeSpan.FromMilliseconds(100);
		walkLeft.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), leftTime));
		walkLeft.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), leftTime));
		walkLeft.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), leftTime));
		walkLeft.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), leftTime));
		animation.AddFrameGroup(AnimationKey.WalkLeft, walkLeft);
		animation.AddFrameGroup(AnimationKey.Idle);
		return animation;
	}

	/// <summary>
	/// Builds the trap set from rows 4 and 5 and column 10, using one shared 100 ms frameTime and
	/// only single-pass tracks.
	/// </summary>
	public static AnimationSet BuildTrapAnimations() {
		var danceAnimation = new AnimationSet();
		var frameTime = TimeSpan.FromMilliseconds(100);

		// waiting
		var waiting = new AnimationTrack(Textures.SpriteSheet);
		// Appear plays row 4 from column 6 down to column 0, 700 ms in all. It ends on cell (0,4),
		// which is also the single frame of Idle below.
		waiting.SetLoop(false);
		waiting.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		waiting.AddFrame(new KeyFrame(new Rectangle(5 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		waiting.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		waiting.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		waiting.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		waiting.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		waiting.AddFrame(new KeyFrame(new Rectangle(0 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		danceAnimation.AddFrameGroup(AnimationKey.Appear, waiting);

		var alsoNormal = new AnimationTrack(Textures.SpriteSheet);
		alsoNormal.SetLoop(false);
		alsoNormal.AddFrame(new KeyFrame(new Rectangle(0 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		danceAnimation.AddFrameGroup(AnimationKey.Idle, alsoNormal);

		// Turn plays the reverse path, columns 1 up to 6, with Trigger on its first frame. Its
		// last cell, (6,4), is the one Opened shows.
		var opening = new AnimationTrack(Textures.SpriteSheet);
		opening.SetLoop(false);
		opening.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime, FrameFlag.Trigger));
		opening.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		opening.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		opening.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		opening.AddFrame(new KeyFrame(new Rectangle(5 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		opening.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		danceAnimation.AddFrameGroup(AnimationKey.Turn, opening);

		// The opening variable is reused for Opened. The Turn track was already registered, and
		// reassigning the local does not change it.
		opening = new AnimationTrack(Textures.SpriteSheet);
		opening.SetLoop(false);
		opening.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		danceAnimation.AddFrameGroup(AnimationKey.Opened, opening);

		// flyDown
		var flyDown = new AnimationTrack(Textures.SpriteSheet);
		// FallDown has 28 frames, 2800 ms in all. It plays row 4 columns 7 to 9 into row 5 columns
		// 0 to 2 and back, then row 5 columns 3 to 9, then row 4 from column 6 down to 0.
		// Consecutive repeats of (2,5), (3,5) and (6,4) keep each of those images up for 200 ms.
		// Step falls on (9,4) and (6,5), and Trigger on the second (6,4).
		flyDown.SetLoop(false);
		flyDown.AddFrame(new KeyFrame(new Rectangle(7 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(8 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(9 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime, FrameFlag.Step));
		flyDown.AddFrame(new KeyFrame(new Rectangle(0 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(0 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(9 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(8 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(7 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(5 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime, FrameFlag.Step));
		flyDown.AddFrame(new KeyFrame(new Rectangle(7 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(8 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(9 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime, FrameFlag.Trigger));
		flyDown.AddFrame(new KeyFrame(new Rectangle(5 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyDown.AddFrame(new KeyFrame(new Rectangle(0 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		danceAnimation.AddFrameGroup(AnimationKey.FallDown, flyDown);

		// flyUp
		var flyUp = new AnimationTrack(Textures.SpriteSheet);
		// FlyUp uses the same cells as the last sixteen frames of FallDown, 1600 ms in all. It
		// keeps the Trigger on the second (6,4) but has no Step on (6,5).
		flyUp.SetLoop(false);
		flyUp.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(5 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(7 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(8 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(9 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(6 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime, FrameFlag.Trigger));
		flyUp.AddFrame(new KeyFrame(new Rectangle(5 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(4 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(2 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(1 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		flyUp.AddFrame(new KeyFrame(new Rectangle(0 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		danceAnimation.AddFrameGroup(AnimationKey.FlyUp, flyUp);

		// Die starts on cell (0,4) with Trigger and runs column 10 (x = 440) from row 0 to row 4.
		// It ends on (3,5) and then (7,4), eight frames and 800 ms in all.
		var breaking = new AnimationTrack(Textures.SpriteSheet);
		breaking.SetLoop(false);
		breaking.AddFrame(new KeyFrame(new Rectangle(0 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime, FrameFlag.Trigger));
		breaking.AddFrame(new KeyFrame(new Rectangle(10 * FrameWidth, 0 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		breaking.AddFrame(new KeyFrame(new Rectangle(10 * FrameWidth, 1 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		breaking.AddFrame(new KeyFrame(new Rectangle(10 * FrameWidth, 2 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		breaking.AddFrame(new KeyFrame(new Rectangle(10 * FrameWidth, 3 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		breaking.AddFrame(new KeyFrame(new Rectangle(10 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		breaking.AddFrame(new KeyFrame(new Rectangle(3 * FrameWidth, 5 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		breaking.AddFrame(new KeyFrame(new Rectangle(7 * FrameWidth, 4 * FrameHeight, FrameWidth, FrameHeight), frameTime));
		danceAnimation.AddFrameGroup(AnimationKey.Die, breaking);

		// The returned set holds seven keys: Appear, Idle, Turn, Opened, FallDown, FlyUp and Die.
		return danceAnimation;
	}

	/// <summary>
	/// Builds a one-key Idle set from Textures.Placeholder. The frame starts at (0, 0) and spans
	/// the given size, so 32 and 48 give Rectangle(0, 0, 32, 48). The sizes are not checked, so
	/// zero or negative values go straight into the rectangle. The single frame is set through
	/// SingleFrameTrack.SetFrame with a TimeSpan.Zero duration, and FrameWidth and FrameHeight are
	/// not used.
	/// </summary>
	public static AnimationSet BuildPlaceholderAnimation(int width, int height) {
		var animation = new AnimationSet();
		var track = new SingleFrameTrack(Textures.Placeholder);
		var frame = new KeyFrame(new Rectangle(0, 0, width, height), TimeSpan.Zero);
		track.SetFrame(frame);
		animation.AddFrameGroup(AnimationKey.Idle, track);
		animation.AddFrameGroup(AnimationKey.Idle);
		return animation;
	}
}
