/*
 * Plays rounds of the Gameplay scene, reached through GameTest's Round, with taps at item
 * positions, button clicks and waits. It checks the level's layout, the list of items to find, the
 * timer, misses, the win and lose popups, stars, hints and ad requests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A round in the Gameplay scene, played with taps, buttons and time.</summary>
public class RoundTests : GameTest {
	static bool Enabled(string path) => Find(path).GetComponent<Image>().enabled;

	/// <summary>
	/// Taps each listed item in list order, which wins the round.
	/// </summary>
	void FindAll() {
		foreach (int item in Listed()) TapItem(item);
	}

	/// <summary>
	/// The first eight items take the room's level data. Five distinct active items are listed, and
	/// one more is active but unlisted. TimeAttack counts down from 60, the other modes up from 0.
	/// In Silhouette the first entry has alpha 1.3 and a black icon.
	/// </summary>
	[Theory]
	[InlineData(0, "Normal", "1")]
	[InlineData(1, "Silhouette", "1")]
	[InlineData(2, "TimeAttack", "59")]
	public void RoundIsSetUpFromTheRoomsLevelData(int room, string mode, string afterOneSecond) {
		Round(room, mode);
		Assert.Equal("Room" + room, Find("Background").GetComponent<Image>().sprite.name);
		for (int i = 0; i < 8; i++) {
			AdvancedLevelData.Item data = Level.levels[room].items[i];
			Transform image = Item(i).Find("AnimationHolder/ItemImage");
			Assert.Equal(data.itemPosition, Item(i).localPosition);
			Assert.Equal((data.scale, data.rotation), (image.localScale, image.localRotation));
			Assert.Equal(data.orderInLayer, image.GetComponent<Canvas>().sortingOrder);
		}
		int[] listed = Listed();
		Assert.Equal(5, listed.Distinct().Count());
		Assert.All(listed, item => Assert.True(Item(item).gameObject.activeSelf));
		Assert.Equal(6, Enumerable.Range(0, 8).Count(i => Item(i).gameObject.activeSelf));
		Assert.Equal(mode == "TimeAttack" ? "60" : "0", TimeText);
		Run("wait 1");
		Assert.Equal(afterOneSecond, TimeText);
		Image entry = Find("ItemsToFind/Viewport/Content").transform.GetChild(0).GetComponent<Image>();
		Color icon = entry.transform.GetChild(0).GetComponent<Image>().color;
		Assert.Equal(mode == "Silhouette" ? (1.3f, Color.black) : (1f, new Color(1, 1, 1, 1)), (entry.color.a, icon));
	}

	/// <summary>
	/// The unlisted active item counts as a miss: MissX moves to the tap point, just as on an empty
	/// spot. Taps at 1000 300 land on the list and print no miss. They set Arrows from the scroll
	/// position: 0.9 gives State=0, 0.5 gives State=1, 0.1 gives State=2.
	/// </summary>
	[Fact]
	public void TapsFindListedItemsMissOthersAndSetTheListsArrows() {
		Round(0, "Normal");
		int listed = Listed()[0], other = Enumerable.Range(0, 8).First(i => Item(i).gameObject.activeSelf && !Listed().Contains(i));
		Printed();
		TapItem(listed);
		Assert.Equal("Hit", Item(listed).GetChild(0).GetComponent<Animator>().state);
		Assert.True(Find("Content/" + listed + "/Found") != null);
		Assert.Contains("Sound: ObjectHit", Printed());
		TapItem(other);
		Assert.Equal(Item(other).position, Find("MissX").transform.position);
		Run("tap 50 900");
		Assert.Equal(new Vector3(50, 900, 0), Find("MissX").transform.position);
		Assert.Equal(2, Printed().Split("Sound: Miss").Length - 1);

		Animator arrows = Find("Arrows").GetComponent<Animator>();
		ScrollRect list = Find("ItemsToFind").GetComponent<ScrollRect>();
		foreach (var (position, state) in new[] { (0.9f, "State=0"), (0.5f, "State=1"), (0.1f, "State=2") }) {
			list.verticalNormalizedPosition = position;
			Run("tap 1000 300");
			Assert.Equal(state, arrows.state);
		}
		Assert.DoesNotContain("Sound: Miss", Printed());
	}

	/// <summary>
	/// Only the last three seconds count. The four misses before the wait expire, so one more
	/// leaves play running. Three more, plus one 2.5 seconds later, make five inside the window.
	/// </summary>
	[Fact]
	public void FiveMissesWithinThreeSecondsPauseTheRoundOlderOnesDoNotCount() {
		Round(0, "Normal");
		Run("tap 50 900", "tap 50 900", "tap 50 900", "tap 50 900", "wait 3", "tap 50 900");
		Assert.False(GlobalVariables.paused || IsOpen("PopUpContinue"));
		Run("tap 50 900", "tap 50 900", "tap 50 900", "wait 2.5", "tap 50 900");
		Assert.True(GlobalVariables.paused && IsOpen("PopUpContinue"));
		Run("click PopUpContinue/AnimationHolder/Body/ButtonExit", "wait 0.35");
		Assert.False(GlobalVariables.paused);
	}

	/// <summary>
	/// Instant finds disable pause and hint, and the win popup a second later reports 0 seconds.
	/// </summary>
	[Fact]
	public void FindingTheLastItemWinsAfterASecond() {
		Round(1, "Normal");
		FindAll();
		Assert.False(Find("ButtonPause").GetComponent<Button>().interactable || Find("ButtonHint").GetComponent<Button>().interactable);
		Assert.Null(Find("PopUpWin"));
		Run("wait 1");
		Assert.True(IsOpen("PopUpWin"));
		Assert.Equal("Congratulations! You have finished in: 0 seconds", Find("TextWin").GetComponent<Text>().text);
	}

	/// <summary>
	/// At 39 all stars light and Star3's sound plays; at 40 only two; at 55 one. Star1's sound
	/// always plays.
	/// </summary>
	[Theory]
	[InlineData("39", true, true)]
	[InlineData("40", true, false)]
	[InlineData("55", false, false)]
	public void StarsGoByTime(string time, bool star2, bool star3) {
		Round(0, "Normal");
		WaitForTime(time);
		FindAll();
		Run("wait 1");
		Assert.Equal((star2, star3), (Enabled("Star2/1") && Enabled("Star2/2"), Enabled("Star3/1") && Enabled("Star3/2")));
		Assert.True(Find("Star1/4").GetComponent<AudioSource>().enabled);
		Assert.Equal(star3, Find("Star3/4").GetComponent<AudioSource>().enabled);
	}

	[Fact]
	public void TimeAttackIsLostAtItsLimit() {
		Round(2, "TimeAttack");
		WaitForTime("1");
		Assert.Null(Find("PopUpLose"));
		Run("wait 1");
		Assert.True(IsOpen("PopUpLose") && GlobalVariables.paused);
		Assert.Equal("0", TimeText);
		Assert.False(Find("ButtonPause").GetComponent<Button>().interactable || Find("ButtonHint").GetComponent<Button>().interactable);
	}

	/// <summary>
	/// A second click while a hint animates uses none, so two remain. After each find, a click
	/// moves the hint to the next listed item. With none left, a click asks for a rewarded video.
	/// </summary>
	[Fact]
	public void HintAnimatesTheFirstItemToFindOneAtATimeThenAsksForAVideo() {
		Round(0, "Normal");
		int[] listed = Listed();
		Run("click ButtonHint", "click ButtonHint");
		Assert.Equal("Hint", Item(listed[0]).GetChild(0).GetComponent<Animator>().state);
		Assert.Equal((2, "HintsLeft2"), (Level.hints, Find("HintsLeft").GetComponent<Image>().sprite.name));
		for (int i = 0; i < 2; i++) {
			TapItem(listed[i]);
			Run("click ButtonHint");
		}
		Assert.Equal("Hint", Item(listed[2]).GetChild(0).GetComponent<Animator>().state);
		TapItem(listed[2]);
		Printed();
		Run("click ButtonHint");
		Assert.Equal(0, Level.hints);
		Assert.Contains("Ad service: rewarded video asked for", Printed());
	}

	[Fact]
	public void GameFinishAsksForAnInterstitial() {
		Round(0, "TimeAttack");
		FindAll();
		Printed();
		Run("wait 1", "click PopUpWin/AnimationHolder/Body/ButtonHome");
		Assert.Contains("Ad service: interstitial asked for", Printed());
		Assert.Equal("MainScene", Application.loadedLevelName);
	}
}
