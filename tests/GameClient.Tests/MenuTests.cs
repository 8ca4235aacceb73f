/*
 * Drives the menu scene as a player does: every test calls OpenMenu, which starts a fresh player
 * on the main page through Game, then clicks or types into objects by name and checks the header,
 * popups, UserData or EncryptedPlayerPrefs. Game.Click waits for its target and retries while
 * input is off, so steps chain without extra waits; Until covers values that change only some
 * frames later. All tests share the process-wide Engine and singletons, which is why the assembly
 * disables test parallelization.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene (footer Menu), driven as a player would from the main page.</summary>
public class MenuTests
{
	static void OpenMenu()
	{
		// The player is named "Menu"; the profile, take-over and blank-name tests later compare
		// against that name.
		Game.NewPlayerToMainPage("Menu");
		// The footer lock must be clear before btnMenu is clicked, so this waits on
		// flagFooterButtonStop first.
		Until(() => !SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop, "the footer stays locked");
		Game.Click("btnMenu");
		Assert.True(Game.WaitFor("entranceDisplay"), "the menu did not come");
	}

	/// <summary>
	/// Allows 1000 frames, half of WaitFor's default, and fails with the given text instead of
	/// returning false.
	/// </summary>
	static void Until(Func<bool> condition, string what)
	{
		Assert.True(Engine.RunUntil(condition, 1000), what);
	}

	/// <summary>
	/// Game.Find returns null for an object that is not active, so this throws then; call it only
	/// once the object is known to be shown.
	/// </summary>
	static T Get<T>(string name) where T : Component { return Game.Find(name).GetComponent<T>(); }

	[Fact]
	public void PresentsAreReceivedOneThenAllAndGoToTheHistory()
	{
		OpenMenu();
		// The badge counts four presents before any is received; the same four later fill the
		// history.
		Assert.Equal("4", Game.Text("txtPresentAttension"));
		Game.Click("btnGotoPresent");
		Game.Click("btnReceive#1");
		Game.Click("presentReceivePopup/btnOk");
		// Until is needed because the header gold changes only after the reply arrives, not when
		// the popup closes.
		Until(() => Game.Text("Header/txtGold") == "11000", "the gold present was not added");
		Assert.Equal("メニュー", Game.Text("Header/txtTitle"));
		Assert.Equal("3", Game.Text("txtUnopendCount"));

		// Bulk receive takes the other three: the list is left with only its dummy item, crystal
		// reaches 35, card 12 is held twice and the button turns inactive.
		Game.Click("btnBulkReceive");
		Game.Click("presentReceivePopup/btnOk");
		Until(() => Game.Find("prefabScrollItemDummy(Clone)") != null, "the list was not emptied");
		Assert.Equal("35", Game.Text("Header/txtCrystal"));
		Assert.Contains(SingletonMonoBehaviour<UserData>.Instance.Usercarddata, c => c.cardId == 12 && c.num == 2);
		Assert.False(Get<Button>("btnBulkReceive").interactable);

		Game.Click("btnGotoHistory");
		// With ?. a missing display gives null, which never equals 4, so Until keeps waiting
		// instead of throwing.
		Until(() => Game.Find("presentHistoryDisplay/objScrollContent")?.transform.childCount == 4, "the history does not hold the four");
	}

	[Fact]
	public void PurchaseHistoryListsDaysNewestFirstAndADaysDetail()
	{
		OpenMenu();
		Game.Click("btnGotoPurchaselog");
		Assert.True(Game.WaitFor("purchaselogDisplay"));
		// Both dates are formatted through UnixTime from the same numbers, so the check does not
		// depend on the machine's time zone; row 1 holds the newer day.
		Assert.Equal(UnixTime.FromUnixTime(1490918400).ToString("yyyy/MM/dd"), Game.Text("prefabScrollItem(Clone)/txtDate#1"));
		Game.Click("btnSelect#2");
		Assert.Equal(UnixTime.FromUnixTime(1488326400).ToString("yyyy/MM/dd"), Game.Text("txtDetailTitle"));
		// The second day's detail holds two rows.
		Assert.Equal(2, Game.Find("purchaselogDetailDisplay/objScrollContent").transform.childCount);
		Assert.Equal("有償ジェム ×50　無償ジェム ×10", Game.Text("prefabScrollItem(Clone)/txtName#1"));
	}

	[Fact]
	public void ShopListsGemsButBillingRefusesThemThenLpIsRecoveredAndTheSpecialShopExchangesShardsAndGoldForACard()
	{
		OpenMenu();
		Game.Click("btnGotoShop");
		Game.Click("btnGotoNormalShop");
		// Year 1990 and month 1 pass the age check; month 13 is refused in
		// MistakesAreToldAndNothingIsSent.
		Game.Type("inputFieldYear", "1990");
		Game.Type("inputFieldMonth", "1");
		Game.Click("shopAgeConfirmDisplay/btnOk");
		Assert.True(Game.WaitFor("shopNormalDisplay"));
		Assert.Equal("ジェム60個", Game.Text("txtProductName#2"));
		Game.Click("btnSelect#2");
		Assert.Equal("60", Game.Text("shopBuyPopup/txtCrystal"));
		Game.Click("shopBuyPopup/btnOk");
		Assert.Equal("購入失敗", Game.Text("oneBtnPopup/txtTitle"));
		// Thirty frames pass before the header is read, so a late crystal change after the failed
		// purchase would show up.
		Engine.RunFrames(30);
		Assert.Equal("30", Game.Text("Header/txtCrystal"));

		Game.Click("oneBtnPopup/btnOk");
		Game.Click("btnBack");
		Game.Click("btnRecoveryAction");
		// The popup shows one gem fewer than the 30 held; Until then waits for the header to reach
		// the same 29.
		Assert.Equal("29", Game.Text("txtGemAfter"));
		Game.Click("shopRecoveryPopup/btnOk");
		Until(() => Game.Text("Header/txtCrystal") == "29", "LP recovery did not spend a gem");

		Game.Click("oneBtnPopup/btnOk");
		Game.Click("btnGotoSpecialShop");
		Game.Click("btnSelect#1");
		Game.Click("twoBtnPopup/btnOk");
		// Item 1's exchange brings crystal back to 30 and counts one of five exchanges.
		Until(() => Game.Text("Header/txtCrystal") == "30" && Game.Text("txtItemExchangeCountValue#1") == "1/5", "the shards were not exchanged");
		Game.Click("oneBtnPopup/btnOk");
		Game.Click("btnSelect#2");
		Game.Click("twoBtnPopup/btnOk");
		// Item 2 gives card 6, whose count becomes 2.
		Until(() => SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Exists(c => c.cardId == 6 && c.num == 2), "the card bought is not among the player's cards");
	}

	[Fact]
	public void SettingsChangeTheNameVolumesAndNotices()
	{
		OpenMenu();
		Game.Click("btnGotoConfig");
		Game.Click("btnPlayerNameChange");
		Game.Type("nameInputField", "Bob");
		Game.Click("plNameChangePopup/btnOk");
		Until(() => Game.Text("Header/txtName") == "Bob", "the name did not change");
		Assert.Equal("Bob", Game.Text("txtPlayerName"));

		// Each slider is set through the type command; BGM and voice are read back from
		// EncryptedPlayerPrefs, SE from SoundManager.
		Game.Type("sliderForBGM", "0.3");
		Game.Type("sliderForSE", "0.2");
		Game.Type("sliderForVOICE", "0.1");
		Game.Click("btnLPOFF");
		Game.Click("btnOfficialOFF");
		Assert.Equal(0.3f, EncryptedPlayerPrefs.GetFloat("bgmVol"));
		Assert.Equal(0.2f, SingletonMonoBehaviour<SoundManager>.Instance.soundVolume.SE);
		Assert.Equal(0.1f, EncryptedPlayerPrefs.GetFloat("voiceVol"));
		// A default of 1 means 0 is only read if the OFF buttons actually wrote the keys.
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("ActionNotice", 1));
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("OfficialNotice", 1));
		// Once LP notices are off, the ON button becomes clickable.
		Assert.True(Get<Button>("btnLPON").interactable);
	}

	[Fact]
	public void TheTakeOverCodeShownMovesTheAccountToAnotherDevice()
	{
		OpenMenu();
		Game.Click("btnGotoConfig");
		Game.Click("btnInheriting");
		Game.Type("passwordInputField", "1234");
		Game.Click("inheritingConfirmPopup/btnOk");
		Until(() => !string.IsNullOrEmpty(Game.Text("inheritingCompletePopup/txtMain")), "no take-over code");
		string code = Game.Text("inheritingCompletePopup/txtMain");

		// Boot without keepPlayer gives a new data folder and empty bundle cache, so this is a
		// second device; the server started before still holds the account.
		Game.Boot();
		Game.Click("TapToStart");
		Game.Click("LoginButton");
		Game.Click("btnTakeOver");
		Game.Type("idInputField", code);
		Game.Type("passInputField", "1234");
		Game.Click("TakeOverInputModal(Clone)/btnOk");
		// The moved account is recognized by its name, Menu, in the message.
		Until(() => Game.Text("Message")?.Contains("Menu") == true, "the account did not move");
	}

	[Fact]
	public void ProfileInfoHelpRuleAndEnquiryOpen()
	{
		OpenMenu();
		Game.Click("btnOpenProfile");
		Until(() => Game.Text("ProfileModal(Clone)/txtUserName") == "Menu", "the profile did not come");
		Game.Click("ProfileModal(Clone)/btnClose");
		// Thirty frames let the modal close before the next button is clicked.
		Engine.RunFrames(30);
		foreach (var entry in new[] { "btnOpenInfo", "btnOpenHelp", "btnOpenRule" })
		{
			Game.Click(entry);
			Assert.True(Game.WaitFor("WebviewModal(Clone)"));
			Assert.StartsWith("http", Game.Text("txtUrl"));
			Game.Click("WebviewModal(Clone)/btnClose");
			Engine.RunFrames(30);
		}
		Game.Click("btnOpenEnquiry");
		Game.Click("twoBtnPopup/btnOk");
		// Confirming opens Config.CONTACT(), read back from Application.lastOpenedURL.
		Assert.Equal(Config.CONTACT(), Application.lastOpenedURL);
	}

	[Fact]
	public void MistakesAreToldAndNothingIsSent()
	{
		OpenMenu();
		Game.Click("btnGotoShop");
		Game.Click("btnGotoNormalShop");
		Game.Type("inputFieldYear", "1990");
		Game.Type("inputFieldMonth", "13");
		Game.Click("shopAgeConfirmDisplay/btnOk");
		Assert.Equal("年齢確認", Game.Text("oneBtnPopup/txtTitle"));
		// The invalid month keeps the age display open.
		Assert.NotNull(Game.Find("shopAgeConfirmDisplay"));

		Game.Click("oneBtnPopup/btnOk");
		Game.Click("btnBack");
		var nodehead = SingletonMonoBehaviour<UserData>.Instance.Nodehead;
		// Zeroing both crystal counts in the client's Nodehead makes the recovery button refuse
		// without opening shopRecoveryPopup.
		nodehead.crystal = nodehead.crystal_free = 0;
		Game.Click("btnRecoveryAction");
		Assert.Equal("ジェムが足りません", Game.Text("oneBtnPopup/txtTitle"));
		Assert.Null(Game.Find("shopRecoveryPopup"));

		Game.Click("oneBtnPopup/btnOk");
		Game.Click("btnBack");
		Game.Click("btnGotoConfig");
		Game.Click("btnPlayerNameChange");
		// An empty name is refused at once; a single space passes that check and is refused later,
		// so Until waits for the message, and the name stays Menu.
		Game.Click("plNameChangePopup/btnOk");
		Assert.Equal("プレイヤー名未入力", Game.Text("oneBtnPopup/txtTitle"));
		Game.Click("oneBtnPopup/btnOk");
		Get<InputField>("nameInputField").text = " ";
		Game.Click("plNameChangePopup/btnOk");
		Until(() => Game.Text("oneBtnPopup/txtMain")?.Contains("変更できません") == true, "a blank name was not refused");
		Assert.Equal("Menu", SingletonMonoBehaviour<UserData>.Instance.UserName);
	}
}
