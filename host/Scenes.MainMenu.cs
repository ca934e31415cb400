using System;
using System.Collections.Generic;
using UnityEngine;

// Clickable names (`click NAME`, Host.Click), by screen:
//   MainMenu:      Play, Options, Credits, Help, Shop, Exit, GoogleServices (FullVersion: hidden in the full version);
//                  exit popup ExitYes, ExitNo; Google services panel SignIn, Achievements, Leaderboards
//   ChapterMenu:   Chapter_1, Chapter_2, Chapter_3, ChapterBack;
//                  first-run control popup Control_Swipe, Control_Joy, Control_Gyro, Control_Pad (ControlType 0..3)
//   LevelMenu:     LEVEL_0 .. LEVEL_31 (the slots LevelMenu makes), LevelBack, LevelUp, LevelDown, Page_1 .. Page_4;
//                  result popup Again, HideResult
//   OptionsMenu:   OptionsSave, OptionsBack, MusicSlider, SfxSlider, LangLeft, LangRight; ControlLeft, ControlRight (shown with a pad)
//   CreditsMenu:   CreditsBack          HelpMenu: HelpBack
//   ItemsShopMenu: ShopBack, ShopLeft, ShopRight, BuyMore, Item_0 .. Item_9; buy popup BuyYes, BuyNo;
//                  no-cash popup NoCashYes, NoCashNo (nothing shows it); cash shop Cash_1 .. Cash_10, CashShopClose; its popup CashYes, CashNo
// Draggable (`drag NAME DX DY`): MusicSlider, SfxSlider (options); CreditsArea (credits); ShopDragArea (the shop's
//                  items); LevelDragArea (the level pages). With a pad (`joypad on`) the keys move a focus instead.
public static partial class Scenes
{
	/// <summary>
	/// The menu scene: Menu with its seven pages, their popups, buttons and labels, the input key manager, the
	/// sound system, the menu camera (MainCamera) and FADE_CAMERA, TraceCollider, the fade and the half fade.
	/// Each page sits at the origin (only one is active at a time); within a page the buttons don't overlap,
	/// popups sit in front (z -5) and drag areas behind.
	/// </summary>
	public static void MainMenu()
	{
		Camera cam = Make<Camera>("MenuCamera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.orthographicSize = 40f;
		Camera fadeCam = Make<Camera>("FADE_CAMERA");
		fadeCam.transform.position = new Vector3(0f, 0f, -10f);
		fadeCam.enabled = false;
		Make<TraceCollider>("TraceCollider");

		AddSoundSystem(Make("SoundSystem"));

		Menu menu = Make<Menu>("Menu");
		Transform root = menu.transform;
		menu.keyManager = Make<InputKeyManager>("InputKeyManager", root);
		menu.fade = NewFade("Fade", root, fadeCam, 0.5f);
		menu.halfFade = NewFade("HalfFade", root, fadeCam, 0.5f);
		menu.halfFade.setVolumeWithFade = false;
		menu.menuCameraData = new CameraData[] { new CameraData { camera = cam } };

		WaitPopUp wait = MenuKit.NewPopUp<WaitPopUp>("WaitPopUp", root, menu);
		wait.halfFade = menu.halfFade;
		InAppStore amazon = Make<AmazonStore>("AmazonStore", root);
		InAppStore soomla = Make<Soomla.Example.SoomlaStore>("SoomlaStore", root);

		menu.mainMenu = MenuKit.MainPage(menu, soomla);
		menu.chapterMenu = MenuKit.ChapterPage(menu);
		menu.levelMenu = MenuKit.LevelPage(menu);
		menu.optionsMenu = MenuKit.OptionsPage(menu);
		menu.creditsMenu = MenuKit.CreditsPage(menu);
		menu.helpMenu = MenuKit.HelpPage(menu);
		menu.itemsShopMenu = MenuKit.ShopPage(menu, amazon, soomla);

		foreach (InAppStore store in new[] { amazon, soomla })
		{
			store.menu = menu;
			store.waitPopUp = wait;
			store.itemMenu = menu.itemsShopMenu;
		}
	}

	/// <summary>The loading screen: Loading and its localized picture.</summary>
	public static void Loading()
	{
		global::Loading loading = Make<global::Loading>("Loading");
		loading.loadingSprite = MenuKit.NewSprite("LoadingSprite", loading.transform, null);
	}

	/// <summary>The menu pages and the parts they are made of.</summary>
	public static class MenuKit
	{
		const string UNIT_RECT = "{\"x\":0,\"y\":0,\"w\":1,\"h\":1}";

		public static GameObject At(string name, Transform parent, float x, float y, float z = 0f)
		{
			GameObject go = Make(name, parent);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		/// <summary>A clickable MenuButton: box collider, BroadcastCollider, and a child sprite it scales on focus.</summary>
		public static MenuButton NewButton(string name, Transform parent, float x, float y)
		{
			GameObject go = At(name, parent, x, y);
			MenuButton button = go.AddComponent<MenuButton>();
			button.broadcastCollider = new BroadcastCollider[] { Area(go, new Vector3(3f, 3f, 1f)) };
			button.spriteObj = Make("Sprite", go.transform).transform;
			FocusLook(button.spriteObj, out button.spriteRenderer, out button.focusMaterial);
			return button;
		}

		/// <summary>The sprite's renderer and the material it wears while focused (focus scales the sprite from its first look).</summary>
		public static void FocusLook(Transform sprite, out Renderer[] renderers, out Material[] focus)
		{
			MeshRenderer look = sprite.gameObject.AddComponent<MeshRenderer>();
			look.sharedMaterial = Resources.Load("Materials/sprites", typeof(Material)) as Material;
			renderers = new Renderer[] { look };
			focus = new[] { Resources.Load("Materials/sprites_focus", typeof(Material)) as Material };
		}

		public static SpriteTex NewSprite(string name, Transform parent, SpriteAsset atlas)
		{
			GameObject go = Make(name, parent);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load("Materials/sprites", typeof(Material)) as Material;
			SpriteTex sprite = go.AddComponent<SpriteTex>();
			sprite.spriteAsset = atlas;
			return sprite;
		}

		/// <summary>An atlas with one unit frame for each name.</summary>
		public static SpriteAsset Atlas(params string[] names)
		{
			SpriteAsset atlas = ScriptableObject.CreateInstance<SpriteAsset>();
			atlas.frames = new List<SpriteAssetFrame>();
			foreach (string name in names)
			{
				SpriteAssetFrame frame = new SpriteAssetFrame(name, UNIT_RECT, "false", "false", UNIT_RECT, "{\"w\":1,\"h\":1}");
				frame.RecalculateUVRect(1, 1);
				atlas.frames.Add(frame);
			}
			return atlas;
		}

		/// <summary>A popup in front of its page: show/hide clips whose end events call Shown/Hiden, and popObj.</summary>
		public static T NewPopUp<T>(string name, Transform parent, Menu menu, float z = -5f) where T : PopUp
		{
			GameObject go = At(name, parent, 0f, 0f, z);
			Anim(go, null, Clip("show", 0.2f, "Shown"), Clip("hide", 0.2f, "Hiden"));
			T pop = go.AddComponent<T>();
			pop.menu = menu;
			pop.popObj = At("Pop", go.transform, 0f, 0f);
			pop.buttonsList = new List<ButtonClass>();
			return pop;
		}

		/// <summary>Yes/No buttons of a popup, with the sprites and joypad icons the Yes/No popups move about.</summary>
		static void YesNo(PopUp pop, string prefix, out Transform[] sprites, out GameObject[] joyIcons)
		{
			Transform t = pop.popObj.transform;
			MenuButton yes = NewButton(prefix + "Yes", t, -7f, -6f);
			MenuButton no = NewButton(prefix + "No", t, 7f, -6f);
			pop.buttonsList.Add(yes);
			pop.buttonsList.Add(no);
			sprites = new[] { yes.spriteObj, no.spriteObj };
			joyIcons = new[] { Make("JoyIcon", t), Make("JoyIcon", t) };
		}

		static T Page<T>(string name, Menu menu) where T : MenuScreen
		{
			T page = Make<T>(name, menu.transform);
			page.buttonsList = new List<ButtonClass>();
			return page;
		}

		static GameObject[] Objects(Transform parent, params string[] names)
		{
			return Array.ConvertAll(names, n => Make(n, parent));
		}

		public static global::MainMenu MainPage(Menu menu, InAppStore store)
		{
			global::MainMenu page = Page<global::MainMenu>("MainMenu", menu);
			Transform t = page.transform;
			// Indices as MainMenu.Buttons; no caller names 7 to 9, so they stay off and pad focus skips them.
			string[] names = { "Play", "Options", "Credits", "Help", "Shop", "Exit", "GoogleServices", "Unused_7", "Unused_8", "Unused_9", "FullVersion" };
			for (int i = 0; i < names.Length; i++)
				page.buttonsList.Add(NewButton(names[i], t, -25f + 5f * i, 20f));
			for (int i = 7; i < 10; i++)
				page.buttonsList[i].gameObject.SetActive(false);

			ExitPopUp exit = NewPopUp<ExitPopUp>("ExitPopUp", t, menu);
			YesNo(exit, "Exit", out exit.buttonsSprite, out exit.joyIcons);
			page.exitPopUp = exit;

			GameObject panel = At("GoogleServicesPanel", t, 0f, -20f);
			Anim(panel, Clip("slide", 0.3f));
			GoogleServicesPopUP google = panel.AddComponent<GoogleServicesPopUP>();
			google.menu = menu;
			google.buttonsList = new List<ButtonClass>
			{
				NewButton("SignIn", panel.transform, -5f, 0f),
				NewButton("Achievements", panel.transform, 0f, 0f),
				NewButton("Leaderboards", panel.transform, 5f, 0f)
			};
			google.logObjs = Objects(panel.transform, "SignedOut", "SignedIn");
			page.googleServices = google;
			page.store = store;

			VariablePosition buyPosition = Make<VariablePosition>("FullVersionPosition", t);
			buyPosition.button = page.buttonsList[(int)global::MainMenu.Buttons.FullVersion].gameObject;
			buyPosition.mainMenu = page;
			return page;
		}

		public static ChapterMenu ChapterPage(Menu menu)
		{
			ChapterMenu page = Page<ChapterMenu>("ChapterMenu", menu);
			Transform t = page.transform;
			page.levelNameText = new SpriteText[3];
			page.levelObj = new FocusedItem[3];
			for (int i = 0; i < 3; i++)
			{
				MenuButton chapter = NewButton("Chapter_" + (i + 1), t, -10f + 10f * i, 0f);
				page.buttonsList.Add(chapter);
				page.levelObj[i] = chapter.gameObject.AddComponent<FocusedItem>();
				page.levelNameText[i] = Label("Name", chapter.transform);
			}
			page.buttonsList.Add(NewButton("ChapterBack", t, 0f, 20f));

			// Chapters 2 and 3 have a lock.
			page.normalPrev = new GameObject[2];
			page.grayPrev = new GameObject[2];
			page.unlockObj = new GameObject[2];
			page.lockAnimation = new Animation[2];
			for (int i = 0; i < 2; i++)
			{
				Transform chapter = page.buttonsList[i + 1].transform;
				page.normalPrev[i] = Make("Preview", chapter);
				page.grayPrev[i] = Make("PreviewGray", chapter);
				page.unlockObj[i] = Make("Lock", chapter);
				page.lockAnimation[i] = Anim(page.unlockObj[i], Clip("lock", 1f));
			}
			// Inspector values (not in the code): shoes needed to open each chapter.
			page.unlockCost = new[] { 0, 50, 100 };
			page.demoTexts = new GameObject[0];
			page.shoeCountText = Label("ShoeCount", t);

			ControlPopUp control = NewPopUp<ControlPopUp>("ControlPopUp", t, menu);
			string[] schemes = { "Swipe", "Joy", "Gyro", "Pad" };
			for (int i = 0; i < schemes.Length; i++)
				control.buttonsList.Add(NewButton("Control_" + schemes[i], control.popObj.transform, -9f + 6f * i, -10f));
			page.controlPopUp = control;
			return page;
		}

		public static LevelMenu LevelPage(Menu menu)
		{
			LevelMenu page = Page<LevelMenu>("LevelMenu", menu);
			Transform t = page.transform;

			LevelResult result = NewPopUp<LevelResult>("LevelResult", t, menu);
			Transform pop = result.popObj.transform;
			result.time = Label("Time", pop);
			result.bonus = Label("Bonus", pop);
			result.totalTime = Label("Total", pop);
			result.stars = Objects(pop, "Star_1", "Star_2", "Star_3");
			result.playButtonSprite = Objects(pop, "PlaySprite", "ReplaySprite");
			page.resultPopUp = result;

			// Indices as LevelMenu.Buttons; Again and HideResult belong to the result popup.
			page.buttonsList.Add(NewButton("LevelBack", t, -25f, 20f));
			page.buttonsList.Add(NewButton("LevelUp", t, 25f, 20f));
			page.buttonsList.Add(NewButton("LevelDown", t, 25f, -20f));
			page.buttonsList.Add(NewButton("Again", pop, -8f, -12f));
			page.buttonsList.Add(NewButton("HideResult", pop, 8f, -12f));
			for (int i = 0; i < 4; i++)
				page.buttonsList.Add(NewButton("Page_" + (i + 1), t, 30f, 10f - 5f * i));

			// Slots go under levelScroll, 8 units apart; LevelMenu scrolls it 16 a page, at z 24.
			Transform scroll = At("LevelScroll", t, 0f, 0f, 24f).transform;
			page.levelScroll = scroll;
			page.pageIndicator = At("PageIndicator", t, 30f, 0f).transform;
			page.pageFour = Make("PageFour", t);
			page.levelList = new List<LevelSlot>();

			GameObject slotObj = Make("LevelSlot", scroll);
			Anim(slotObj, Clip("select", 0.2f));
			LevelSlot slot = slotObj.AddComponent<LevelSlot>();
			slot.broadcastCollider = Area(slotObj, new Vector3(4f, 4f, 1f));
			slot.lockSprite = Make("Lock", slotObj.transform);
			Anim(slot.lockSprite, Clip("lock", 1f));
			slot.finishedSprite = Make("Finished", slotObj.transform);
			slot.normalCircle = Make("circle_normal", slotObj.transform);
			slot.miniCircle = Make("circle_mini", slotObj.transform);
			page.slotOrigin = slot;

			page.selector = Make("Selector", scroll).transform;
			page.selectorSprite = NewSprite("SelectorSprite", page.selector, Atlas("circle_normal", "circle_mini"));
			page.shoeCountText = Label("ShoeCount", t);
			// The page title, one of the labels Localization relabels on a language change.
			Label("LevelTitle", t).localizedId = "M_Level";

			LevelScreenSlider slider = Make<LevelScreenSlider>("LevelScreenSlider", t);
			slider.levelMenu = page;
			slider.backCollider = new[] { Area("LevelDragArea", t, new Vector3(0f, 0f, 40f), new Vector3(60f, 60f, 1f)) };
			page.screenSlider = slider;
			return page;
		}

		static T NewSlider<T>(string name, Transform parent, float y) where T : UI_Slider
		{
			GameObject bar = At(name, parent, 0f, y);
			T slider = bar.AddComponent<T>();
			slider.handleCollider = Area(bar, new Vector3(20f, 3f, 1f));
			slider.leftLimit = At("Left", bar.transform, -10f, 0f).transform;
			slider.rightLimit = At("Right", bar.transform, 10f, 0f).transform;
			slider.handle = Make("Handle", bar.transform).transform;
			slider.spriteObj = Make("Sprite", bar.transform).transform;
			FocusLook(slider.spriteObj, out slider.spriteRenderer, out slider.focusMaterial);
			return slider;
		}

		public static OptionsMenu OptionsPage(Menu menu)
		{
			OptionsMenu page = Page<OptionsMenu>("OptionsMenu", menu);
			Transform t = page.transform;
			page.buttonsList.Add(NewButton("OptionsSave", t, -5f, -20f));
			page.buttonsList.Add(NewButton("OptionsBack", t, 5f, -20f));
			page.musicSlider = NewSlider<UI_Slider>("MusicSlider", t, 15f);
			page.soundSlider = NewSlider<SFX_Slider>("SfxSlider", t, 8f);

			OptionsLangSelect lang = Make<OptionsLangSelect>("LangSelect", t);
			lang.optionsMenu = page;
			lang.leftButton = NewButton("LangLeft", lang.transform, -15f, 0f);
			lang.rightButton = NewButton("LangRight", lang.transform, 15f, 0f);
			lang.buttonsList = new ButtonClass[] { lang.leftButton, lang.rightButton };
			// Language i (of 9) shows flag frame i+1 and name frame i+9 (OptionsLangSelect.UpdateLanguage).
			string[] frames = new string[9 + 9];
			for (int i = 0; i < frames.Length; i++)
				frames[i] = "lang_" + i;
			SpriteAsset langAtlas = Atlas(frames);
			lang.flagSprite = NewSprite("Flag", lang.transform, langAtlas);
			lang.langSprite = NewSprite("LanguageName", lang.transform, langAtlas);
			lang.currentLangText = Make("CurrentLanguage", lang.transform);
			lang.currentLangText.AddComponent<OnAnimationEvent>();
			Anim(lang.currentLangText, Clip("change", 0.2f, "OnEventInt"));
			page.langSelect = lang;

			OptionsControlSelect control = Make<OptionsControlSelect>("ControlSelect", t);
			control.optionsMenu = page;
			control.leftButton = NewButton("ControlLeft", control.transform, -15f, -8f);
			control.rightButton = NewButton("ControlRight", control.transform, 15f, -8f);
			control.buttonsList = new ButtonClass[] { control.leftButton, control.rightButton };
			control.controlSprite = Objects(control.transform, "Scheme_Swipe", "Scheme_Joy", "Scheme_Gyro", "Scheme_Pad");
			page.controlSelect = control;
			return page;
		}

		public static CreditsMenu CreditsPage(Menu menu)
		{
			CreditsMenu page = Page<CreditsMenu>("CreditsMenu", menu);
			page.buttonsList.Add(NewButton("CreditsBack", page.transform, 0f, -25f));
			page.creditsPlane = Make("CreditsPlane", page.transform).transform;
			page.colliderPlane = Area("CreditsArea", page.transform, new Vector3(0f, 0f, 5f), new Vector3(60f, 40f, 1f));
			return page;
		}

		/// <summary>A tutorial page: its animation plays when shown and its end event reaches TutorialMenu.</summary>
		static GameObject TutorialPage(string name, Transform parent)
		{
			GameObject go = Make(name, parent);
			go.AddComponent<OnAnimationEvent>();
			Anim(go, Clip("tutorial", 3f, "OnEventInt")).playAutomatically = true;
			return go;
		}

		public static HelpMenu HelpPage(Menu menu)
		{
			HelpMenu page = Page<HelpMenu>("HelpMenu", menu);
			page.buttonsList.Add(NewButton("HelpBack", page.transform, 0f, -25f));
			TutorialMenu tutorial = Make<TutorialMenu>("TutorialMenu", page.transform);
			tutorial.tutorialObj = new List<GameObject>();
			// TutorialMenu puts zoomIOS in place of the 14th.
			for (int i = 0; i < 14; i++)
				tutorial.tutorialObj.Add(TutorialPage("Tutorial_" + i, tutorial.transform));
			tutorial.pcTutorial = TutorialPage("TutorialPC", tutorial.transform);
			tutorial.zoomPC = TutorialPage("TutorialZoomPC", tutorial.transform);
			tutorial.zoomIOS = TutorialPage("TutorialZoomIOS", tutorial.transform);
			page.tutorial = tutorial;
			return page;
		}

		public static ItemsShopMenu ShopPage(Menu menu, InAppStore amazon, InAppStore soomla)
		{
			ItemsShopMenu page = Page<ItemsShopMenu>("ItemsShopMenu", menu);
			Transform t = page.transform;
			// Indices as ItemsShopMenu.Buttons.
			page.buttonsList.Add(NewButton("ShopBack", t, -25f, 20f));
			page.buttonsList.Add(NewButton("ShopLeft", t, -25f, 10f));
			page.buttonsList.Add(NewButton("ShopRight", t, 25f, 10f));
			page.buttonsList.Add(NewButton("BuyMore", t, 25f, 20f));
			page.amazonStore = amazon;
			page.soomlaStore = soomla;
			page.pc_leftBar = Make("PcLeftBar", t).transform;
			page.pc_rightBar = Make("PcRightBar", t).transform;
			page.leftBar = Make("LeftBar", t).transform;
			page.rightBar = Make("RightBar", t).transform;

			// Slot i of the counts is item type i+1 (Hammer .. Cutoff).
			page.itemCount = new SpriteText[5];
			page.ownItemList = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				page.ownItemList[i] = Make("Own_" + (InvSlotType)(i + 1), t);
				Anim(page.ownItemList[i], Clip("bought", 0.3f));
				page.itemCount[i] = Label("Count", page.ownItemList[i].transform);
			}
			page.starCount = Label("StarCount", t);
			page.shoeCount = Label("ShoeCount", t);
			page.pc_StarCounterAnim = Label("StarCountAnim", t);
			page.starSprite = Make("StarSprite", t);
			Anim(page.starSprite, null, Clip("lock_click_star", 1f, "OnEventInt"));
			page.starCounterAnimationEvent = page.starSprite.AddComponent<OnAnimationEvent>();

			// Inspector values (not in the code): ten offers, a single item then a pack of five of each type.
			string[] itemNames = new string[10];
			ItemSlotSlider slotSlider = Make<ItemSlotSlider>("ItemSlotSlider", t);
			slotSlider.sliderTransform = page.sliderTransform = Make("ItemSlider", t).transform;
			slotSlider.itemSlot = new List<ItemSlot>();
			for (int i = 0; i < 10; i++)
			{
				GameObject go = At("Item_" + i, page.sliderTransform, 9f * i, -8f);
				Anim(go, Clip("click", 0.2f));
				ItemSlot item = go.AddComponent<ItemSlot>();
				item.broadcastCollider = Area(go, new Vector3(6f, 6f, 1f));
				item.scaleObj = Make("Scale", go.transform).transform;
				InvSlotType type = (InvSlotType)(i % 5 + 1);
				item.itemsInPackage = new[] { new ItemSlot.ItemsInPackage { itemType = type, itemCount = i < 5 ? 1 : 5 } };
				item.price = i < 5 ? 3 : 12;
				item.itemName = itemNames[i] = "item_" + type + (i < 5 ? "_1" : "_5");
				slotSlider.itemSlot.Add(item);
			}
			slotSlider.shopMenu = page;
			slotSlider.backCollider = new[] { Area("ShopDragArea", t, new Vector3(0f, -8f, 5f), new Vector3(60f, 10f, 1f)) };
			page.screenSlider = slotSlider;
			SpriteAsset itemAtlas = Atlas(itemNames);
			page.selector = Make("ShopSelector", t).transform;
			page.selectorSprite = NewSprite("ShopSelectorSprite", page.selector, itemAtlas);

			ShopBuyItemPopUp buy = NewPopUp<ShopBuyItemPopUp>("ShopBuyItemPopUp", t, menu);
			YesNo(buy, "Buy", out buy.buttonsSprite, out buy.joyIcons);
			buy.itemSprite = NewSprite("ItemSprite", buy.popObj.transform, itemAtlas);
			buy.shopMenu = page;
			page.buyPopUp = buy;

			// The cash shop lifts ShopBack in front of itself while shown.
			CashShopMenu cash = NewPopUp<CashShopMenu>("CashShopMenu", t, menu);
			cash.backButton = page.buttonsList[(int)ItemsShopMenu.Buttons.Skip].transform;
			cash.backCollider = Area("CashShopClose", cash.popObj.transform, new Vector3(20f, 20f, 0f), new Vector3(3f, 3f, 1f));
			cash.itemShopMenu = page;
			cash.cashSlot = new List<CashSlot>();
			// The store codes ShopBuyCashPopUp.OnPaySucc knows: 001-005 stars, 006-010 shoes.
			string[] cashNames = new string[10];
			for (int i = 0; i < 10; i++)
			{
				GameObject go = At("Cash_" + (i + 1), cash.popObj.transform, -10f + 5f * (i % 5), i < 5 ? 6f : 0f);
				Anim(go, Clip("click", 0.2f));
				CashSlot slot = go.AddComponent<CashSlot>();
				slot.broadcastCollider = Area(go, new Vector3(4f, 4f, 1f));
				slot.priceText = Label("Price", go.transform);
				slot.itemType = i < 5 ? CashType.Star : CashType.Shoe;
				slot.id = slot.itemSKU = (i + 1).ToString("000");
				slot.itemName = cashNames[i] = "cash_" + slot.id;
				slot.price = 0.99f * (i % 5 + 1);
				cash.cashSlot.Add(slot);
			}
			page.cashShop = cash;

			ShopBuyCashPopUp cashBuy = NewPopUp<ShopBuyCashPopUp>("ShopBuyCashPopUp", t, menu, -7f);
			YesNo(cashBuy, "Cash", out _, out _);
			cashBuy.itemSprite = NewSprite("CashSprite", cashBuy.popObj.transform, Atlas(cashNames));
			cashBuy.priceText = Label("Price", cashBuy.popObj.transform);
			cashBuy.cashMenu = cash;
			cashBuy.halfFade = menu.halfFade;
			cash.buyPopUp = cashBuy;

			ShopNoCashPopUp noCash = NewPopUp<ShopNoCashPopUp>("ShopNoCashPopUp", t, menu);
			YesNo(noCash, "NoCash", out _, out _);
			noCash.cashShop = cash;
			page.needCashPopUp = noCash;
			return page;
		}
	}
}
