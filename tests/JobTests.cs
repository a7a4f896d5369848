/*
 * Drives the whole game through Host the way a player would, by command lines, and checks the
 * printed output and the state of named objects. xUnit makes a new JobTests for every fact, so
 * each one starts from a freshly built Menu scene, whose start-up output is kept in started. Run
 * swaps Console's output for a StringWriter and returns what was written. That lets a command's
 * sounds, loads and opened links be compared as text, while Get and Active read components and
 * activeSelf by object name.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
	readonly string started;

	public JobTests() => started = Run(Host.Start);

	static string Run(Action action)
	{
		var output = new StringWriter();
		Console.SetOut(output);
		action();
		// Console.WriteLine ends lines with the platform's newline, so \r is dropped to compare
		// against \n on any platform.
		return output.ToString().Replace("\r", "");
	}

	/// <summary>
	/// All lines run in order, and their output is joined into one string.
	/// </summary>
	static string Run(params string[] lines) => Run(() => { foreach (var line in lines) Host.Run(line); });
	static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
	static bool Active(string name) => Host.Find(name).activeSelf;

	static ParticleSystem.Particle[] Alive()
	{
		var smoke = Get<ParticleSystem>("Smoke");
		var particles = new ParticleSystem.Particle[smoke.particleCount];
		// The buffer is sized to the current count and trimmed to what GetParticles copied.
		return particles.Take(smoke.GetParticles(particles)).ToArray();
	}

	[Fact]
	public void MenuStartMakesOneGlobalAndPlaysTheTheme()
	{
		Assert.Equal("play main-theme\n", started);
		Assert.Equal(0.7f, Global.instance.FXVolume);
		Assert.Equal(0.5f, Global.instance.BGVolume);
		Assert.False(Active("Shade"));
		var global = Global.instance;
		Run(() => Application.LoadLevel("Menu"));
		Assert.Same(global, Global.instance);
		Assert.Single(GameObject.FindGameObjectsWithTag("Global"));
	}

	[Fact]
	public void HelpAndInfoShowOnePanelAtATime()
	{
		Assert.Equal("play button\n", Run("press Menu ShowHelp"));
		Assert.True(Active("Shade") && Active("Help"));
		Run("press Menu ShowInfo");
		Assert.False(Active("Info"));
		Assert.Equal("play button\n", Run("press Menu HideModal"));
		Assert.False(Active("Shade") || Active("Help"));
		Assert.Equal("", Run("press Menu HideModal"));
	}

	[Fact]
	public void StartGameLoadsTheGameAndKeepsGlobal()
	{
		Assert.StartsWith("play button\nload Game\n", Run("press Menu StartGame"));
		Assert.Null(Host.Find("Menu"));
		Assert.NotNull(Host.Find("Train"));
		Assert.Single(GameObject.FindGameObjectsWithTag("Global"));
	}

	[Fact]
	public void LinksOpenTheirAddresses()
	{
		Assert.Equal("open http://studio.example\nopen https://www.qualcomm.com/products/vuforia\nopen http://holiday.studio.example/target.pdf\n",
			Run("press Menu VisitEvvorio", "press Menu VisitVuforia", "press Menu PrintTarget"));
	}

	[Fact]
	public void TrackingShowsControlsWhileAnyTargetIsFound()
	{
		Run("press Menu StartGame");
		Assert.True(Active("Prompt") && !Active("Controls"));
		Run("track Target1 TRACKED");
		Assert.True(!Active("Prompt") && Active("Controls"));
		Run("track Target2 DETECTED", "track Target1 NOT_FOUND");
		Assert.True(!Active("Prompt") && Active("Controls"));
		Run("track Target2 NOT_FOUND");
		Assert.True(Active("Prompt") && !Active("Controls"));
	}

	[Fact]
	public void TrainSpeedSetsSoundCarsAndSmoke()
	{
		Run("press Menu StartGame", "press Train setVelocity3", "wait 8");
		var train = Get<Train>("Train");
		var sound = Get<AudioSource>("Train");
		Assert.Equal(13, Get<MegaTrainFollow>("Train").speed);
		Assert.Equal((1f, 3f), (sound.volume, sound.pitch));
		Assert.All(train.carAnimators, a => Assert.Equal(1.18f, a.speed, 5));
		Assert.Equal((23f, 0.1f, 15), (train.particleSystem.emissionRate, train.burstDelay, train.burstAmount));
		Run("press Train reverse", "wait 11");
		// The expected values scale with the size of speed against 13: at -5 the volume is 5/13 ≈
		// 0.385, the pitch 3 × 5/13 ≈ 1.154, and the burst delay 0.1 + 0.4 × 8/13 ≈ 0.346.
		Assert.Equal(-5, Get<MegaTrainFollow>("Train").speed);
		Assert.Equal(5 / 13f, sound.volume, 5);
		Assert.Equal(15 / 13f, sound.pitch, 5);
		Assert.Equal((10f, 5), (train.particleSystem.emissionRate, train.burstAmount));
		Assert.Equal(0.1f + 0.4f * 8 / 13, train.burstDelay, 5);
		Run("press Train stop", "wait 4");
		Assert.Equal((3f, 0.5f, 0), (train.particleSystem.emissionRate, train.burstDelay, train.burstAmount));
	}

	[Fact]
	public void SpeedChangeTakesLongerTheLargerItIsAndTheLatestWins()
	{
		Run("press Menu StartGame", "press Train setVelocity1", "wait 4.1");
		// Starting from rest, setVelocity1 has not yet reached 6 after 4.1 s but has after 4.3 s.
		Assert.InRange(Get<MegaTrainFollow>("Train").speed, 5.5f, 5.99f);
		Run("wait 0.2");
		Assert.Equal(6, Get<MegaTrainFollow>("Train").speed);
		// setVelocity2 is pressed one second into the change toward 13, and the speed settles on
		// its 8.
		Run("press Train setVelocity3", "wait 1", "press Train setVelocity2", "wait 5");
		Assert.Equal(8, Get<MegaTrainFollow>("Train").speed);
	}

	[Fact]
	public void SmokeDriftsOnlyWhileMovingAndOnlyWhenYoung()
	{
		Run("press Menu StartGame", "wait 1");
		Assert.All(Alive(), p => Assert.Equal(0, p.velocity.x));
		Run("press Train setVelocity3", "wait 15", "press Train stop", "wait 1");
		var alive = Alive();
		// Particles start with lifetime 6, as set in BuildGame, so a lifetime under 4 means more
		// than 2 s old, and 5.1 or more means at most 0.9 s old, made after stop.
		Assert.All(alive.Where(p => p.lifetime < 4), p => Assert.Equal(10, p.velocity.x));
		Assert.All(alive.Where(p => p.lifetime >= 5.1f), p => Assert.InRange(p.velocity.x, 8, 9.5f));
		Assert.True(alive.Count(p => p.lifetime < 4) > 0 && alive.Count(p => p.lifetime >= 5.1f) > 0);
	}

	[Fact]
	public void WhistleSoundsWhileItsHandleIsPulled()
	{
		Run("press Menu StartGame", "mouse 100");
		Assert.Equal("play whistle\n", Run("press Whistle beginDrag", "wait 0.5"));
		var steam = Get<AudioSource>("Steam");
		Assert.InRange(steam.volume, 0.4f, 0.6f);
		Run("mouse 20", "wait 0.5");
		// The handle follows the mouse down from its rest at 200: grabbed at 100, mouse 20 puts it
		// at 200 − 80 = 120, and mouse −300 stops it at 100.
		Assert.Equal((1f, 120f), (steam.volume, Get<RectTransform>("Whistle").anchoredPosition.y));
		Run("mouse -300", "wait 0.1");
		Assert.Equal(100, Get<RectTransform>("Whistle").anchoredPosition.y);
		Run("press Whistle endDrag", "wait 0.1");
		Assert.Equal(200, Get<RectTransform>("Whistle").anchoredPosition.y);
		Assert.InRange(steam.volume, 0.8f, 0.95f);
		Run("wait 0.9");
		Assert.Equal(0, steam.volume);
	}

	[Fact]
	public void WheelTurnsAQuarterEachSecond()
	{
		Run("press Menu StartGame", "wait 1");
		// With rotateBy (0, 90, 0) from BuildGame, one second of 64 frames is expected to give
		// 90°.
		Assert.Equal(90, Get<Transform>("Wheel").localEulerAngles.y, 2);
	}

	[Fact]
	public void TrainStaysPutWhileTheTrackMoves()
	{
		Run("press Menu StartGame", "press Train setVelocity3", "wait 3");
		var train = Get<Transform>("Train");
		train.localEulerAngles = new Vector3(0, 30, 0);
		Run("wait 0.1");
		// Track has moved back along z while the train's local z grew, yet the train's world
		// position stays at (0, 0, 1).
		Assert.True(train.localPosition.z > 2 && Get<Transform>("Track").position.z < -1);
		Assert.Equal((0f, 0f), (train.position.x, train.position.y));
		Assert.Equal(1, train.position.z, 3);
		// eulerAngles are wrapped into 0 to 360, so a yaw of about zero may read 359.99; adding
		// 180 maps both sides to about 180.
		Assert.InRange((train.rotation.eulerAngles.y + 180) % 360, 179.99f, 180.01f);
	}
}
