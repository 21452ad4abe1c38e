// The "UILevel" prefab: the interface a level instantiates, with GUIManager and every panel it
// names, the gun and ability buttons, the creep bar, the starting notices and the tutorials' parts.
using System.Collections.Generic;
using UnityEngine;
using static Host.Build;

namespace Host
{
    static class Interface
    {
        static readonly string[] GunButtons = { "0_MachineGun", "1_FlameThrower", "2_BioGun", "3_Laser", "4_MissileTurret", "5_Blaster" };

        public static GameObject CreateLevelInterface(Prefabs prefabs)
        {
            GameObject root = Obj("UILevel");
            root.AddComponent<UIRoot>();
            Transform ui = root.transform;
            var gui = root.AddComponent<GUIManager>();
            gui.TempButtonWin = Button("TempButtonWin", ui);
            gui.TempButtonLose = Button("TempButtonLose", ui);

            gui.GameInfoPanel = Panel("PanelGameInfo", ui).gameObject.AddComponent<GameInfoPanel>();
            gui.GameInfoPanel.LabelCredits = Label("LabelCredits", gui.GameInfoPanel.transform);
            gui.GameInfoPanel.SpriteArgillium = Sprite("SpriteArgillium", gui.GameInfoPanel.transform);

            gui.GunPanel = GunPanel(ui);
            gui.AbilityPanel = AbilityPanel(ui, prefabs);
            gui.GameManagePanel = GameManagePanel(ui);

            gui.CrycravenPanel = Panel("PanelCrycraven", ui).gameObject.AddComponent<CrycravenPanel>();
            Label("Title", gui.CrycravenPanel.transform, "Surrender?");
            gui.CrycravenPanel.OKButton = Button("ButtonRetry", gui.CrycravenPanel.transform);
            gui.CrycravenPanel.CancelButton = Button("ButtonLeave", gui.CrycravenPanel.transform);
            gui.CrycravenPanel.CampaignScene = SceneName.Campaign;

            gui.LevelWinPanel = Panel("PanelLevelWin", ui).gameObject.AddComponent<LevelWinPanel>();
            Label("Title", gui.LevelWinPanel.transform, "Victory");
            gui.LevelWinPanel.OKButton = Button("ButtonOK", Obj("Anchor_Bottom", gui.LevelWinPanel.transform).transform);
            gui.LevelWinPanel.CampaignScene = SceneName.Campaign;

            gui.LevelLosePanel = Panel("PanelLevelLose", ui).gameObject.AddComponent<LevelLosePanel>();
            Label("Title", gui.LevelLosePanel.transform, "Defeat");
            gui.LevelLosePanel.OKButton = Button("ButtonLoseOK", gui.LevelLosePanel.transform);
            gui.LevelLosePanel.CampaignScene = SceneName.Campaign;

            gui.SettingsPanel = Scenes.SettingsPanel("PanelSettings", ui);

            gui.UpgradePanel = Panel("PanelUpgrade", ui).gameObject.AddComponent<UpgradePanel>();
            Transform upgrade = gui.UpgradePanel.transform;
            gui.UpgradePanel.UpgradeButton = Button("ButtonUpgrade", upgrade);
            gui.UpgradePanel.UpgradeButton.AddComponent<UIImageButton>();
            gui.UpgradePanel.SellButton = Button("ButtonSell", upgrade);
            gui.UpgradePanel.UpgradeLabel = Label("UpgradeLabel", upgrade);
            gui.UpgradePanel.SellLabel = Label("SellLabel", upgrade);
            gui.UpgradePanel.MessageWindowSprite = Sprite("MessageWindow", upgrade);

            gui.GunInfoPanel = Panel("PanelGunInfo", ui).gameObject.AddComponent<GunInfoPanel>();
            gui.GunInfoPanel.NameLabel = Label("NameLabel", gui.GunInfoPanel.transform);
            gui.GunInfoPanel.CostLabel = Label("CostLabel", gui.GunInfoPanel.transform);

            gui.ShopPanel = ShopPanel(ui, gui.AbilityPanel);

            gui.MessagePanel = Panel("PanelMessage", ui).gameObject;
            Label("MessageLabel", gui.MessagePanel.transform);

            for (int i = 1; i <= 3; i++)
                Label("Text", Panel("PanelMessageTutorial_" + i, ui, 0f).transform, "Tutorial step " + i);
            Obj("ArrowTurret", ui);
            Obj("ArrowAbility", ui);
            Obj("ArrowUpgrade", ui);

            var bar = Obj("CreepBar", ui).AddComponent<CreepBar>();
            bar.StartPoint = -300f;
            bar.StartInLevelPoint = -200f;
            bar.FinishPoint = 300f;

            StartingPanels(ui, gui);

            var missile = root.AddComponent<MissileTutorial>();
            missile.MessagePanel = Panel("PanelMessageMissile", ui, 0f);
            Label("Text", missile.MessagePanel.transform, "Build a missile turret");
            missile.ArrowTurret = Obj("ArrowMissile", ui);
            missile.GunGridContainer = gui.GunPanel.ButtonsContainer;
            missile.BlackSprite = prefabs.BlackSprite;
            InterfaceCamera(root);
            return root;
        }

        static GunPanel GunPanel(Transform ui)
        {
            var panel = Obj("PanelGuns", ui).AddComponent<GunPanel>();
            var grid = Obj("GunButtons", panel.transform).AddComponent<UIGrid>();
            grid.cellWidth = 100f;
            panel.ButtonsContainer = grid.transform;
            for (int i = 0; i < GunButtons.Length; i++)
            {
                GameObject button = Button(GunButtons[i], grid.transform);
                button.AddComponent<ButtonContent>().GunName = (GunName)i;
                button.AddComponent<UIImageButton>();
                Button("BlackSprite", button.transform).SetActive(false);
            }
            return panel;
        }

        static AbilityPanel AbilityPanel(Transform ui, Prefabs prefabs)
        {
            var panel = Panel("PanelAbilities", ui).gameObject.AddComponent<AbilityPanel>();
            var grid = Obj("AbilityButtons", panel.transform).AddComponent<UIGrid>();
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.cellHeight = 80f;
            panel.ButtonsContainer = grid.transform;
            panel.AimPrefab = prefabs.AbilityAim;
            for (int i = 0; i < 4; i++)
            {
                var name = (AbilityName)i;
                GameObject button = Button(name.ToString(), grid.transform);
                button.AddComponent<ButtonContent>().AbilityName = name;
                Button("ReloadSprite", button.transform).AddComponent<UISprite>();
                Sprite("ReloadSprite2", button.transform).gameObject.SetActive(false);
                Label("Label", button.transform);
            }
            return panel;
        }

        static GameManagePanel GameManagePanel(Transform ui)
        {
            var panel = Obj("PanelGameManage", ui).AddComponent<GameManagePanel>();
            Transform t = panel.transform;
            panel.ButtonPlay = Button("ButtonPlay", t);
            panel.ButtonPause = Button("ButtonPause", t);
            panel.ButtonNormalSpeed = Button("ButtonNormalSpeed", t);
            panel.ButtonFastSpeed = Button("ButtonFastSpeed", t);
            panel.ButtonCrycraven = Button("ButtonSurrender", t);
            panel.ButtonSettings = Button("ButtonSettings", t);
            panel.ButtonShop = Button("ButtonShop", t);
            panel.CampaignSceneName = SceneName.Campaign;
            return panel;
        }

        static ShopPanel ShopPanel(Transform ui, AbilityPanel abilities)
        {
            var shop = Panel("PanelShop", ui).gameObject.AddComponent<ShopPanel>();
            shop.AbilitiesPanel = abilities;
            shop.PacksPanel = Panel("Packs", shop.transform);
            shop.MessagePanel = Panel("ShopMessage", shop.transform);
            shop.Message = Label("Message", shop.MessagePanel.transform);
            shop.OKButton = Button("ButtonShopOK", shop.transform);
            shop.ShopItems = new List<ShopUIItem>();
            int[] counts = { 3, 10 };
            for (int i = 0; i < counts.Length; i++)
            {
                GameObject pack = Obj("Pack_" + counts[i], shop.PacksPanel.transform);
                var item = pack.AddComponent<ShopItem>();
                item.SKU = "abilities_pack_" + counts[i];
                item.Count = counts[i];
                var uiItem = pack.AddComponent<ShopUIItem>();
                uiItem.ShopItem = item;
                uiItem.BuyButton = Button("ButtonBuy_" + counts[i], pack.transform);
                shop.ShopItems.Add(uiItem);
            }
            shop.AbilitiesAmount = new List<UILabel>();
            for (int i = 0; i < 4; i++)
                shop.AbilitiesAmount.Add(Label("Amount_" + (AbilityName)i, shop.transform));
            return shop;
        }

        static void StartingPanels(Transform ui, GUIManager gui)
        {
            var handling = Obj("StartingPanels", ui).AddComponent<StartingPanelsHandling>();
            GameObject target = handling.gameObject;
            handling.TutorialPanel = Panel("PanelTutorialOffer", ui, 0f);
            Label("Text", handling.TutorialPanel.transform, "Play the tutorial?");
            Button("ButtonTutorialOk", handling.TutorialPanel.transform, target, "TutorialButtonOk");
            Button("ButtonTutorialCancel", handling.TutorialPanel.transform, target, "TutorialButtonCancel");
            handling.NewWeaponPanel = Panel("PanelNewWeapon", ui, 0f);
            handling.WeaponName = Label("WeaponName", handling.NewWeaponPanel.transform);
            handling.WeaponSprite = Sprite("WeaponSprite", handling.NewWeaponPanel.transform);
            Button("ButtonWeaponOk", handling.NewWeaponPanel.transform, target, "WeaponButtonOk");
            handling.NewAbilityPanel = Panel("PanelNewAbility", ui, 0f);
            handling.AbilityName = Label("AbilityName", handling.NewAbilityPanel.transform);
            handling.AbilitySprite = Sprite("AbilitySprite", handling.NewAbilityPanel.transform);
            Button("ButtonAbilityOk", handling.NewAbilityPanel.transform, target, "AbilityButtonOk");
            GameManagePanel manage = gui.GameManagePanel;
            handling.Buttons = new List<GameObject> { manage.ButtonCrycraven, manage.ButtonSettings, manage.ButtonShop };
        }
    }
}
