/*
 * Builds in code the objects that the scenes and prefabs hold. Fill gives every serialized reference left
 * empty a new child named after the field, so the builders below state only what the scripts need beyond that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pathfinding;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SceneBuilder
{
    /// <summary>
    /// Listing this type among a new object's types makes that object a UI object.
    /// </summary>
    static readonly Type UI = typeof(RectTransform);

    public static void RegisterAll()
    {
        // The Begin scene holds only a BeginController.
        Engine.RegisterScene("Begin", () => Make("BeginController", null, typeof(BeginController)));
        Engine.RegisterScene("Boot", BuildBoot);
        Engine.RegisterScene("Game", BuildGame);

        // One popup prefab for each popup that PopupController holds.
        foreach (FieldInfo field in typeof(PopupController).GetFields().Where(f => f.FieldType.IsSubclassOf(typeof(BasePopup))))
        {
            // GetFields returns public fields only, which covers the twelve popup fields. Each
            // builder captures its own field, so each prefab builds its own popup type.
            Engine.RegisterPrefab("Prefabs/Popup/" + field.FieldType.Name, () => BuildPopup(field.FieldType));
        }
        // The first entry puts the upgrade widgets under UpgradeLayer, and the second puts the
        // locked widgets under LockedLayer.
        Prefab("Popup/Component/AntItem", UI, typeof(AntItem)).Add(go => Layers(go.GetComponent<AntItem>(),
            "UpgradeLayer Icon ButtonUpgrade ButtonBuy ButtonBuyByWatchAd NumberAntText LevelUpgradeText SpeedCurrentText EarningCurrentText SpeedUpgradeText EarningUpgradeText",
            "LockedLayer IconBlack ButtonUnlockByMoney ButtonUnlockByAds"));
        Prefab("Popup/Component/NestItem", UI, typeof(NestItem));
        Prefab("Popup/Component/Dot", UI, typeof(Image));
        // A bare button whose Text child PopupShop relabels on every refresh.
        Engine.RegisterPrefab("Prefabs/Popup/Component/ShopItem", () => Button("ShopItem", null).gameObject);
        Prefab("UI/FingerTap", UI, typeof(FingerTap));
        Prefab("UI/FingerPoint", UI, typeof(FingerPoint)).Add(go =>
        {
            Make("Finger", go.transform, typeof(Image));
            Make("Text", Make("GroupText", go.transform).transform, typeof(Text)).GetComponent<Text>().text = "Tap here";
        });
        Prefab("UI/Coin", UI, typeof(CoinCollect), typeof(Image));
        Prefab("Effects/CircleEffect", UI, typeof(Image));
        Prefab("Effects/EffReceiveMoneyFromAnt", typeof(EffMoneyAnt));
        Prefab("Effects/EffReceiveMoneyFromFood", typeof(EffMoneyFood));
        Prefab("Effects/EffectCoin", UI, typeof(ParticleSystem));
        Prefab("Effects/MoneyCollect", UI, typeof(MoneyCollect));
        Prefab("Effects/FlareEff", UI, typeof(FlareEff), typeof(Image));
        Prefab("Lands/Land", typeof(SpriteRenderer));
        Prefab("Ants/Ant", typeof(Ant), typeof(AILerp), typeof(Seeker), typeof(SkeletonAnimation)).Add(go =>
        {
            Make("Box", go.transform, typeof(SpriteRenderer));
            Make("Trail", go.transform, typeof(TrailRenderer));
            Make("Particle", go.transform, typeof(ParticleSystem));
        });
        for (int i = 1; i <= 5; i++)
        {
            // Food1 to Food5 share one shape: tagged "Food", on the Food layer, with a collider of
            // radius 1.2.
            Prefab("Foods/Food" + i, typeof(Food), typeof(SpriteRenderer), typeof(CircleCollider2D)).Add(go =>
            {
                go.tag = "Food";
                go.layer = LayerMask.NameToLayer("Food");
                go.GetComponent<CircleCollider2D>().radius = 1.2f;
            });
        }
    }

    // Registers a prefab whose root holds the given components; extra steps run before Fill.
    static List<Action<GameObject>> Prefab(string path, params Type[] types)
    {
        var steps = new List<Action<GameObject>>();
        Engine.RegisterPrefab("Prefabs/" + path, () =>
        {
            // The root is named after the last path segment, so "Popup/Component/AntItem" gives
            // "AntItem".
            GameObject go = Make(path.Split('/').Last(), null, types);
            // The list is read each time the prefab is built, so steps added after Prefab returns
            // still run.
            steps.ForEach(step => step(go));
            return Fill(go);
        });
        return steps;
    }

    static void BuildBoot()
    {
        // Each boot controller sits on its own child of a single MainController object.
        GameObject main = Make("MainController", null);
        foreach (Type type in new[]
        {
            typeof(AudioController), typeof(FacebookController), typeof(AdController), typeof(AnalyticController),
            typeof(PopupController), typeof(SceneTransitionController), typeof(LocalNotificationController),
            typeof(PurchaseController), typeof(FacebookHelper), typeof(DataController)
        })
        {
            Make(type.Name, main.transform, type);
        }
        var transition = main.GetComponentInChildren<SceneTransitionController>();
        // Putting the Image on the controller's own object leaves the field set, so the Fill below
        // makes no separate child for it.
        transition.TransitionImage = transition.gameObject.AddComponent<Image>();
        main.AddComponent<MainController>();
        Fill(main);
        // BootController is created only after the controllers under MainController have been
        // filled.
        Make("BootController", null, typeof(BootController));
    }

    static void BuildGame()
    {
        // The MainCamera tag lets Camera.main find this camera, which Host.Click needs to project
        // world objects.
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        foreach (Type type in new[]
        {
            typeof(LevelManager), typeof(AntUpgradeManager), typeof(NestUpgradeManager), typeof(GameFlowController),
            typeof(ShopManager), typeof(LoadDataFromServer)
        })
        {
            Make(type.Name, null, type);
        }

        var ui = Make("GameUIController", null, UI, typeof(GameUIController), typeof(TouchController)).GetComponent<GameUIController>();
        GameObject view = Set(ui, "ViewGamePlay", null);
        // Spans 0 to 720 by 0 to 1280: a 720 × 1280 area centred on (360, 640).
        view.transform.position = new Vector3(360, 640);
        view.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
        Set(ui, "ButtonBuyAnt", null, typeof(ButtonBuyAnt));
        foreach (var pair in new[] { ("ColdownSpeed", EBoosterType.SPEED_X2), ("ColdownProfit", EBoosterType.PROFIT_X2), ("ColdownAutoTapFood", EBoosterType.AUTO_TAP_FOOD) })
        {
            // The three cooldown displays each get the booster type they follow.
            Set(ui, pair.Item1, null).GetComponent<ColdownBooster>().Type = pair.Item2;
        }
        Layers(Make("LeftDebug", ui.transform, typeof(LeftDebug)).GetComponent<LeftDebug>(), "Container ClearData OflineEarningField GetOfflineEarning " +
            "IncreaLevel DescreaLevel ResetMap ButtonAddMoney ButtonAddMoneyx10 ButtonAddMoneyx100 ButtonAddGem LoadAllDataFromServer AutoLoadData HostServerField SpeedX1 SpeedX4 SpeedX8");
        Make("MainDebug", ui.transform, typeof(MainDebug));
        // Runs after the explicit Set calls, so those fields are already set and Fill leaves them
        // as they are.
        Fill(ui.gameObject);

        var warnings = Make("WarningController", null, typeof(WarningController)).GetComponent<WarningController>();
        // ButtonMap, ButtonHome, ButtonShop and ButtonNestUpgrade exist only once Fill(ui) above
        // has made them. Each warning becomes a child of its button.
        foreach (var (field, button, type) in new[]
        {
            ("WarningBuyAnt", ui.ButtonBuyAnt, typeof(WarningRed)), ("WarningMap", ui.ButtonMap, typeof(WarningRed)),
            ("WarningNestUpgrade", ui.ButtonNestUpgrade, typeof(WarningRed)), ("WarningHome", ui.ButtonHome, typeof(WarningFree)),
            ("WarningShop", ui.ButtonShop, typeof(WarningFree))
        })
        {
            Fill(Set(warnings, field, button.transform, type));
        }

        var booster = Make("BoosterManager", null, typeof(BoosterManager)).GetComponent<BoosterManager>();
        // The transport starts at (-4, 5), the same point as the first waypoint below.
        GameObject transport = Set(booster, "BoosterTransport", null, typeof(CircleCollider2D));
        transport.transform.position = new Vector3(-4, 5);
        transport.GetComponent<CircleCollider2D>().radius = 0.35f;
        var t = transport.GetComponent<BoosterTransport>();
        // Parked out of view; the flight starts and ends out of view and crosses the screen clear of the food.
        GameObject wayPoints = Set(t, "ListWayPont", null);
        foreach (var p in new[] { new Vector3(-4, 5), new Vector3(0, 5), new Vector3(2.5f, 2), new Vector3(2.5f, -2), new Vector3(4, -5) })
        {
            Make("Point", wayPoints.transform).transform.position = p;
        }
        GameObject flare = Set(t, "FlareEff", null);
        Make("Flare1", flare.transform);
        Make("Flare2", flare.transform);
        Fill(booster.gameObject);

        var game = Make("GameController", null, typeof(GameController)).GetComponent<GameController>();
        var map = Make("MapManager", null, typeof(MapManager)).GetComponent<MapManager>();
        // These are the same objects MapManager holds, so ants and food share parents between the
        // two controllers.
        game.AntsParent = Set(map, "AntParent", null);
        game.FoodParent = Set(map, "FoodParent", null);
        GameObject cloud = Set(map, "CloudChangeLand", null);
        GameObject group = Set(cloud.GetComponent<Cloud>(), "CloudGroup", null);
        for (int i = 0; i < 3; i++)
        {
            // The three clouds sit at (-3, 4), (0, 0) and (3, -4).
            Make("Cloud" + i, group.transform).transform.position = new Vector3(3 * i - 3, 4 - 4 * i);
        }
        Fill(game.gameObject);
        Fill(map.gameObject);

        Make("FPSManager", null, typeof(FPSManager));
        Make("FPSDisplay", null, typeof(FPSDisplay));
        Make("ParamInfoDebug", null, typeof(ParamInfoDebug));
    }

    static GameObject BuildPopup(Type type)
    {
        // Every popup root is a UI object holding its popup script and an Image.
        GameObject go = Make(type.Name, null, UI, type, typeof(Image));
        if (go.GetComponent<PopupAnt>() is PopupAnt ant)
        {
            GameObject tabs = Set(ant, "Tabs", null);
            // Buttons[1] is the Nests button, and the warning below is placed on it.
            tabs.GetComponent<Tab>().Buttons = new List<Button> { Button("Ants", tabs.transform), Button("Nests", tabs.transform) };
            Set(ant, "WarningNestUpgrade", ant.Tabs.Buttons[1].transform, typeof(WarningRed));
        }
        if (go.GetComponent<PopupBoosterTransport>() is PopupBoosterTransport booster)
        {
            Transform content = Make("BoosterContent", go.transform).transform;
            foreach (string field in new[] { "BSpeedObject", "BProfitObject", "BMoneyObject", "BGemObject" })
            {
                Set(booster, field, content);
            }
        }
        if (go.GetComponent<PopupMap>() is PopupMap map)
        {
            Transform content = Set(map, "ContentObject", null).transform;
            Transform wayPoints = Set(map, "WayPoints", null).transform;
            // _landType is private, so it is set by reflection. Item i gets land i, from 1 to 6.
            FieldInfo landType = typeof(MapItem).GetField("_landType", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 1; i <= 6; i++)
            {
                GameObject item = Make("MapItem" + i, content, typeof(MapItem));
                item.transform.position = new Vector3(360, 200 * i);
                var mapItem = item.GetComponent<MapItem>();
                landType.SetValue(mapItem, Enum.ToObject(landType.FieldType, i));
                Layers(mapItem, "UnlockedObject ResetObject ResetStar ResetLevelText CurrentProfitText UpgradeProfitText TimePlayText",
                    "ResetObject ResetButton PriceResetText MultiplierText", "MapPoint");
                // Entries build on earlier ones. LeftObject is created under UnlockObject before
                // its own entry places children under it, so the order must stay.
                Layers(mapItem.MapPoint, "GotoObject ButtonGoto NameMapText", "UnlockObject NameMapUnlockText LeftObject RightObject",
                    "LeftObject WaitLevelUnlockObjectLeft WaitPriceUnlockObjectLeft", "RightObject WaitLevelUnlockObjectRight WaitPriceUnlockObjectRight",
                    "WaitLevelUnlockObjectLeft LevelUnlockLeftText", "WaitPriceUnlockObjectLeft GotoMapLeftText ButtonUnlockLeft PriceUnlockLeftText",
                    "WaitLevelUnlockObjectRight LevelUnlockRightText", "WaitPriceUnlockObjectRight GotoMapRightText ButtonUnlockRight PriceUnlockRightText");
                GameObject stars = mapItem.ResetStar;
                for (int s = 0; s < 4; s++)
                {
                    // Four stars, each with an Image child named "Active".
                    Make("Active", Make("Star" + s, stars.transform).transform, typeof(Image));
                }
            }
            for (int i = 0; i < 14; i++)
            {
                // Fourteen points zigzag between x 260 and 460, rising from y 100 to 1400 in steps
                // of 100.
                Make("Point" + i, wayPoints).transform.position = new Vector3(i % 2 == 0 ? 260 : 460, 100 * i + 100);
            }
        }
        return Fill(go);
    }

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent);
            // Puts the child at its parent's origin.
            go.transform.localPosition = Vector3.zero;
            if (parent is RectTransform)
            {
                // Children of a UI parent become UI objects themselves.
                go.AddComponent(UI);
            }
        }
        return Add(go, types);
    }

    static GameObject Add(GameObject go, IEnumerable<Type> types)
    {
        // GameObject is not a component and is skipped. A type already on the object is not added
        // again.
        foreach (Type type in types.Where(t => t != typeof(GameObject) && go.GetComponent(t) == null))
        {
            go.AddComponent(type);
        }
        return go;
    }

    static Button Button(string name, Transform parent)
    {
        GameObject go = Make(name, parent, UI, typeof(Image), typeof(Button));
        Make("Text", go.transform, typeof(Text)).GetComponent<Text>().text = name;
        return go.GetComponent<Button>();
    }

    // Each entry names a field then the fields whose new children go under its object (made first if empty).
    static void Layers(Component owner, params string[] layers)
    {
        foreach (string[] names in layers.Select(layer => layer.Split(' ')))
        {
            // Only public fields are looked up here, unlike Set. An empty field is created first,
            // and a filled one gives its GameObject or component's transform as the parent.
            object layer = owner.GetType().GetField(names[0]).GetValue(owner);
            Transform parent = layer as Object == null ? Set(owner, names[0], null).transform : (layer as GameObject)?.transform ?? ((Component)layer).transform;
            foreach (string name in names.Skip(1))
            {
                Set(owner, name, parent);
            }
        }
    }

    // Gives owner.field a new child (under parent, else under owner) holding the field's type and the given extras.
    static GameObject Set(Component owner, string field, Transform parent, params Type[] types)
    {
        FieldInfo info = owner.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        // With no parent given, the new child goes under the owner's own object.
        return New(owner, info, parent ?? owner.transform, types);
    }

    static GameObject New(Component owner, FieldInfo info, Transform parent, params Type[] types)
    {
        Type type = info.FieldType;
        // A Button field gets a full button with an Image and a labelled Text, not a bare object.
        GameObject go = type == typeof(Button) ? Button(info.Name, parent).gameObject : Make(info.Name, parent);
        // The field's type comes first, so the component the field needs always exists. A
        // Transform is already present and is skipped.
        Add(go, types.Prepend(type));
        // The field receives the object itself, its transform, or the component, whichever matches
        // the field's type.
        info.SetValue(owner, type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.GetComponent(type));
        return go;
    }

    // Fills every empty serialized reference of the game's own components, here and below.
    static GameObject Fill(GameObject go)
    {
        // Takes the existing children before any are added; new children are appended so they get
        // filled as well.
        List<Transform> children = go.transform.Cast<Transform>().ToList();
        // Only the game's own scripts are scanned; engine components such as Image are not.
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly == typeof(SceneBuilder).Assembly))
        {
            // Base classes are walked one by one with DeclaredOnly, because a type's GetFields
            // does not return private fields declared in its base classes.
            for (Type type = c.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    bool reference = f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType);
                    // The field must be serialized, hold a GameObject or Component, be neither
                    // abstract nor HideInInspector, and currently be null by Unity's check.
                    if (serialized && reference && !f.FieldType.IsAbstract && !f.IsDefined(typeof(HideInInspector)) && f.GetValue(c) as Object == null)
                    {
                        children.Add(New(c, f, go.transform).transform);
                    }
                }
            }
        }
        // Recurses into every child, old and new, so the whole subtree is filled depth first.
        children.ForEach(child => Fill(child.gameObject));
        return go;
    }
}
