/*
 * Feeds one fixed chapter XML to ConfigManager.GetLevelData and checks the LevelData it builds.
 * Read restarts through Support.Start, writes LoadingChapter and LoadingLevel to PlayerPrefs and
 * sets SettingsControl.SteeringSelected before each call. The tests show that with LoadingChapter
 * 2 the popups come from the XML, while with 1 the first level's popups are replaced by texts that
 * depend on the control mode.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ConfigTests
{
	/// <summary>
	/// Level 1 has two checkpoints: the first with a popup, a top popup and one animation, the
	/// second with no cargo element. There is no level7, which the last test relies on.
	/// </summary>
	const string Chapter = @"<chapter><chapterdata><chapternumber>1</chapternumber><numberoflevels>25</numberoflevels><nextchapter>Chapter_02_NYCD</nextchapter></chapterdata>
<level1><time>90</time><numberofaicars>2</numberofaicars>
<checkpoint1><startposition>A</startposition><endposition>B</endposition><popuptext1>From the file</popuptext1><toppopuptext1>ignored</toppopuptext1>
<animation type=""startinganim"" target=""tovehicle"">0</animation></checkpoint1>
<checkpoint2><startposition>B</startposition><endposition>C</endposition><popuptext1>Second</popuptext1></checkpoint2></level1></chapter>";

	/// <summary>
	/// Each call adds a new ConfigManager object after the restart.
	/// </summary>
	static LevelData Read(int level, int loadingChapter, bool steering)
	{
		Support.Start();
		PlayerPrefs.SetInt("LoadingChapter", loadingChapter);
		PlayerPrefs.SetInt("LoadingLevel", level);
		SettingsControl.SteeringSelected = steering;
		return new GameObject("ConfigManager").AddComponent<ConfigManager>().GetLevelData(level, new TextAsset(Chapter));
	}

	[Fact]
	public void CheckpointsComeInDocumentOrderWithTheirAnimations()
	{
		LevelData d = Read(1, 2, true);
		Assert.Equal(new[] { "A", "B" }, d.checkpoints.ConvertAll(c => c.startingPoint));
		Assert.Equal("C", d.checkpoints[1].endingPoint);
		Assert.Equal("From the file", d.checkpoints[0].popUps[0]);
		// The second checkpoint has no cargo element, and its cargoSprite comes back as "none".
		Assert.Equal("none", d.checkpoints[1].cargoSprite);
		Anim a = d.checkpoints[0].anims[0];
		// Compares the animation's number, type and target attributes as one tuple.
		Assert.Equal(("0", "startinganim", "tovehicle"), (a.animNo, a.type, a.target));
		// time and numberOfAICars stay strings, while chapterNumber is an int.
		Assert.Equal(("90", "2", 1, "Chapter_02_NYCD"), (d.time, d.numberOfAICars, d.chapterNumber, d.nextchapter));
	}

	[Fact]
	public void TheFirstLevelsPopupsFollowTheControlMode()
	{
		LevelData tilt = Read(1, 1, false);
		Assert.Equal("Slide accelerator up to move forward and tilt the device to turn.", tilt.checkpoints[0].popUps[0]);
		Assert.Equal("Slide up to move forward and tilt the device to turn", tilt.checkpoints[0].topPopUp);
		LevelData touch = Read(1, 1, true);
		Assert.Equal("Slide up to go forward and tilt the steering to turn", touch.checkpoints[0].topPopUp);
		// In steering mode the second checkpoint's popup is replaced too, not just the first
		// one's.
		Assert.Equal("Slide accelerator up to move forward and tilt the steering to turn.", touch.checkpoints[1].popUps[0]);
	}

	[Fact]
	public void AMissingLevelLeavesItsFieldsEmptyButReadsTheChapter()
	{
		LevelData d = Read(7, 1, true);
		Assert.Empty(d.checkpoints);
		Assert.Null(d.time);
		// For the missing level 7, the level fields stay empty or null, but the chapter-wide count
		// of 25 is still read.
		Assert.Equal(25, d.numberOfLevelsInChapter);
	}
}
