/*
 * Checks that start-up loads the encrypted game data, and that a damaged copy of the data file is
 * reported instead of being loaded. It also checks that the shop's stats and skill texts follow
 * the chosen tab and item, with bonus values shown in green by the Bonus helper, and that the
 * preview changes with the selection.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game data at start-up, the character preview and the stats panel.
public class GameDataTests
{
	/// <summary>
	/// The exact status line for the shipped data, with its count of each kind of record.
	/// </summary>
	const string Loaded = "Status: game data loaded: 3 characters, 1 zombies, 3 rifles, 3 pistols, 3 snipers";

	static string Bonus(string b) => "<color=#00ff00ff>(" + b + ")</color>";

	[Fact]
	public void DataLoadsAtStartAndADamagedFileIsReported()
	{
		TestGame.Start();
		Assert.Contains(Loaded, EngineHost.Log);

		// Works on a fresh copy in the temp folder, so the real resources stay untouched.
		string resources = EngineHost.ResourcesFolder, copy = Path.Combine(Path.GetTempPath(), "game-tests", "damaged-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(copy);
		foreach (string f in Directory.GetFiles(resources))
			File.Copy(f, Path.Combine(copy, Path.GetFileName(f)));
		string data = Path.Combine(copy, "gde_data_enc.bytes");
		byte[] bytes = File.ReadAllBytes(data);
		// Flips bits in the middle byte so the encrypted data can no longer be read.
		bytes[bytes.Length / 2] ^= 0x5a;
		File.WriteAllBytes(data, bytes);
		EngineHost.ResourcesFolder = copy;
		try
		{
			TestGame.Start();
			Assert.Contains("Status: Something went wrong. GDEDataManager was not initialized!", EngineHost.Log);
			Assert.DoesNotContain(Loaded, EngineHost.Log);
		}
		finally
		{
			// Restoring the folder in finally lets later tests load the real data even if an
			// assertion here fails.
			EngineHost.ResourcesFolder = resources;
		}
	}

	[Fact]
	public void StatsPanelFollowsTheShopTabAndTheSelection()
	{
		TestGame.Start();
		TestGame.Run(TestGame.TestLogin("stats.tester", "click ShopButton"));
		Text stats = TestGame.Find<Text>("StatText"), skills = TestGame.Find<Text>("SkillBonusText");
		// Each stat shows its value with any bonus after it in green, for example attack 10.5 with
		// +0.5.
		Assert.Equal("연사력 : 1/0.4초\n공격력 : 10.5" + Bonus("+0.5") + "\n체력 : 100\n이동속도 : 6\n사정거리 : 8\n", stats.text);
		Assert.Equal("[질주] 쿨타임 : 7.6" + Bonus("-0.4") + ", 지속시간 : 3.3" + Bonus("+0.3") + "\n[방패] 쿨타임 : 12, 지속시간 : 5\n", skills.text);

		// Unlocking lets the second sniper item be chosen, which also switches the preview to the
		// sniper character and weapon.
		TestGame.Run("cmd SetAllLock false", "click SniperTab", "click Item3_2");
		Assert.NotNull(TestGame.Find("Character_Sniper"));
		Assert.NotNull(TestGame.Find("SniperWeapon2"));
		Assert.Equal("연사력 : 1/1.4초" + Bonus("-0.2") + "\n공격력 : 37.5" + Bonus("+7.5") + "\n체력 : 84" + Bonus("+4") + "\n이동속도 : 5\n사정거리 : 13.8" + Bonus("+1.8") + "\n", stats.text);
		Assert.Equal("[지뢰] 쿨타임 : 10\n[파워샷] 쿨타임 : 6.4" + Bonus("-1.6") + "\n", skills.text);

		// The pistol item changes the stats and skills to the pistol set, with its own bonuses.
		TestGame.Run("click PistolTab", "click Item2_1");
		Assert.NotNull(TestGame.Find("PistolWeapon1"));
		Assert.Equal("연사력 : 1/0.3초" + Bonus("-0") + "\n공격력 : 7.4" + Bonus("+0.4") + "\n체력 : 94.5" + Bonus("+4.5") + "\n이동속도 : 7.7" + Bonus("+0.7") + "\n사정거리 : 6\n", stats.text);
		Assert.Equal("[재장전] 쿨타임 : 5.4" + Bonus("-0.6") + "\n[더블샷] 쿨타임 : 9.5" + Bonus("-0.5") + ", 지속시간 : 4.6" + Bonus("+0.6") + "\n", skills.text);

		// The character tab shows the selected character: still the rifleman until another is chosen.
		TestGame.Run("click CharacterTab");
		Assert.NotNull(TestGame.Find("Character_Rifle"));
		// Choosing the sniper character brings back the sniper's fire-rate line at the top of the
		// stats text.
		TestGame.Run("click Item0_2");
		Assert.NotNull(TestGame.Find("Character_Sniper"));
		Assert.StartsWith("연사력 : 1/1.4초" + Bonus("-0.2"), stats.text);
	}
}
