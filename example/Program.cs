/*
 * Builds the three scenes that the scripts load by name, then hands control to the host, which
 * starts at Login and plays console commands until input ends or Application.Quit. Register only
 * stores one builder per scene name. The host runs a builder when it switches to that scene, so
 * every field set inside it is filled before that scene's objects get Start. The builders chain
 * four helpers: Go makes a named object under an optional parent, Add puts one component on a new
 * object, Prefab also takes that object out of the scene, and Sound gives a button or toggle a
 * click sound. Children go inactive with their parent, while objects made with a null parent are
 * roots of their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the three scenes that the scripts load by name, each object named
/// after the field that holds it, loads Login and plays typed commands on the Unity stand-in.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Must come before Start, which loads "Login" by looking up the builder stored under that
        // name.
        Register();
        Host.Start("Login");
        Host.Run(Console.In);
    }

    public static void Register()
    {
        Host.AddScene("Login", () =>
        {
            // No field keeps TapInit; it is a root object of its own.
            Add<TapInit>("TapInit", null);
            LoginPanel login = Add<LoginPanel>("LoginPanel", null);
            login.m_LoginGo = Go("LoginGo", login);
            // The two login buttons are children of m_LoginGo and the next two of m_EnterGo.
            // Deactivating a group hides its buttons, and click commands, which find only active
            // objects, then cannot reach them.
            login.m_BtnTapTap = Sound(Add<Button>("BtnTapTap", login.m_LoginGo.transform));
            login.m_BtnVisitor = Sound(Add<Button>("BtnVisitor", login.m_LoginGo.transform));
            login.m_EnterGo = Go("EnterGo", login);
            login.m_BtnEnterGame = Sound(Add<Button>("BtnEnterGame", login.m_EnterGo.transform));
            login.m_BtnLogout = Sound(Add<Button>("BtnLogout", login.m_EnterGo.transform));
            login.m_BtnExist = Sound(Add<Button>("BtnExist", login));
            // The confirm panel is a root, not a child of LoginPanel, so whether it is active does
            // not depend on the login panel. Its two buttons get no click sound.
            ExistConfirmPanel exist = login.m_ExistConfirmPanel = Add<ExistConfirmPanel>("ExistConfirmPanel", null);
            exist.m_BtnConfirm = Add<Button>("BtnConfirm", exist);
            exist.m_BtnCancel = Add<Button>("BtnCancel", exist);

            // Made with Prefab, so it leaves the scene roots and never wakes; only the LoginPanel
            // field reaches it. Its two AudioSources are children added afterwards.
            AudioManager audio = login.m_AudioManager = Prefab<AudioManager>("AudioManager");
            audio.m_AudioSourceNormal = Add<AudioSource>("AudioSourceNormal", audio);
            audio.m_AudioSourceBGM = Add<AudioSource>("AudioSourceBGM", audio);
            audio.m_AudioSourceBGM.clip = new AudioClip("BGM");
            audio.m_AudioClipArr = new List<AudioClip> { new AudioClip("Click_da"), new AudioClip("Success_happy"), new AudioClip("Failure_beng") };
            login.m_LoginManager = Prefab<LoginManager>("LoginManager");
        });

        Host.AddScene("SelectMode", () =>
        {
            SelectMode select = Add<SelectMode>("SelectMode", null);
            select.m_BtnJunior = Sound(Add<Button>("BtnJunior", select));
            select.m_BtnSenior = Sound(Add<Button>("BtnSenior", select));
            select.m_BtnExpert = Sound(Add<Button>("BtnExpert", select));
            select.m_BtnCustomer = Sound(Add<Button>("BtnCustomer", select));
            select.m_BtnRecord = Sound(Add<Button>("BtnRecord", select));
            select.m_BtnLogout = Sound(Add<Button>("BtnLogout", select));
            select.m_TxtVersion = Add<Text>("TxtVersion", select);
            select.m_ImgAvatar = Add<RawImage>("ImgAvatar", select);
            select.m_TxtNickName = Add<Text>("TxtNickName", select);

            // CustomerPanel and RecordPanel are roots, so showing either does not depend on
            // SelectMode being active.
            CustomerPanel customer = select.m_CustomerPanel = Add<CustomerPanel>("CustomerPanel", null);
            customer.m_IFxLen = Add<InputField>("IFxLen", customer);
            customer.m_IFyLen = Add<InputField>("IFyLen", customer);
            customer.m_IFmineCount = Add<InputField>("IFmineCount", customer);
            customer.m_BtnConfirm = Sound(Add<Button>("BtnConfirm", customer));
            customer.m_BtnCancel = Sound(Add<Button>("BtnCancel", customer));

            RecordPanel record = select.m_RecordPanel = Add<RecordPanel>("RecordPanel", null);
            // The panel object itself gets a Button, with no click sound and no field keeping it.
            record.gameObject.AddComponent<Button>();
            // The template row is sized 300 by 40 and deactivated, so it stays out of Find, Show
            // and the frame loop while it remains a child of RecordPanel. Only its GameObject is
            // stored.
            Text template = Add<Text>("TxtTemplate", record);
            template.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 40);
            template.gameObject.SetActive(false);
            record.m_TxtTemplate = template.gameObject;
            record.m_JuniorLayout = Go("JuniorLayout", record);
            record.m_SeniorLayout = Go("SeniorLayout", record);
            record.m_ExpertLayout = Go("ExpertLayout", record);

            select.m_GameMode = Prefab<GameMode>("GameMode");
            select.m_RecordManager = Prefab<RecordManager>("RecordManager");
        });

        Host.AddScene("GamePlay", () =>
        {
            GamePlay play = Add<GamePlay>("GamePlay", null);
            play.ImgMainArea = Add<Image>("ImgMainArea", play);
            // The view holds 16 rows of 40: Junior and Senior keep their shape, Expert is 16 by 30.
            ScrollRect view = play.m_SRMineArea = Add<ScrollRect>("SRMineArea", play.ImgMainArea);
            view.GetComponent<RectTransform>().sizeDelta = new Vector2(1200, 640);
            play.m_GLGMineArea = Add<GridLayoutGroup>("GLGMineArea", view);
            // With 40 by 40 cells, the 1200 by 640 view fits 1200 / 40 = 30 cells across and 640 /
            // 40 = 16 down.
            play.m_GLGMineArea.cellSize = new Vector2(40, 40);

            // The cell template is a prefab whose Button sits on the cell object itself, with its
            // five parts as children. m_ItemTemplate keeps the GameObject rather than the BtnItem.
            BtnItem item = Prefab<BtnItem>("ItemTemplate");
            item.m_BtnItem = item.gameObject.AddComponent<Button>();
            item.m_MineCount = Add<Text>("MineCount", item);
            item.m_MineImg = Add<Image>("MineImg", item);
            item.m_Cover = Add<Image>("Cover", item);
            item.m_Flag = Add<Image>("Flag", item);
            item.m_Tip = Add<Image>("Tip", item);
            play.m_ItemTemplate = item.gameObject;

            WinPanel win = play.m_WinPanel = Add<WinPanel>("WinPanel", null);
            win.m_BtnConfirm = Sound(Add<Button>("BtnConfirm", win));
            win.m_Mode = Add<Text>("Mode", win);
            win.m_Time = Add<Text>("Time", win);
            win.m_NewLog = Add<Text>("NewLog", win);
            win.m_NewLog.text = "新纪录";

            ResetConfirmPanel reset = play.m_ResetConfirmPanel = Add<ResetConfirmPanel>("ResetConfirmPanel", null);
            reset.m_BtnConfirm = Sound(Add<Button>("BtnConfirm", reset));
            reset.m_BtnCancel = Sound(Add<Button>("BtnCancel", reset));

            GameMainPanel main = play.m_GameMainPanel = Add<GameMainPanel>("GameMainPanel", null);
            // The panel reaches GamePlay through this field, which can only be set once both
            // objects exist.
            main.m_GamePlay = play;
            main.m_BtnReturn = Sound(Add<Button>("BtnReturn", main));
            main.m_BtnPullBack = Sound(Add<Button>("BtnPullBack", main));
            main.m_TxtPullBackCount = Add<Text>("TxtPullBackCount", main);
            main.m_TxtLeftMineCount = Add<Text>("TxtLeftMineCount", main);
            main.m_TxtPassTime = Add<Text>("TxtPassTime", main);
            main.m_BtnNewGame = Sound(Add<Button>("BtnNewGame", main));
            // The group on the panel object links only TogDig, TogFlag and TogTip. TogQuickMark
            // stays outside it and starts on.
            ToggleGroup operations = main.gameObject.AddComponent<ToggleGroup>();
            main.m_TogDig = Sound(Add<Toggle>("TogDig", main));
            main.m_TogFlag = Sound(Add<Toggle>("TogFlag", main));
            main.m_TogTip = Sound(Add<Toggle>("TogTip", main));
            main.m_TogDig.group = main.m_TogFlag.group = main.m_TogTip.group = operations;
            main.m_TogQuickMark = Sound(Add<Toggle>("TogQuickMark", main));
            main.m_TogQuickMark.isOn = true;
            main.m_BtnMusic = Sound(Add<Button>("BtnMusic", main));
            // No field keeps MusicOn or MusicOff; they are only named children of BtnMusic.
            Go("MusicOn", main.m_BtnMusic);
            Go("MusicOff", main.m_BtnMusic);

            play.m_ArchiveManager = Prefab<ArchiveMgr>("ArchiveMgr");
            FxManager fx = play.m_FxManager = Prefab<FxManager>("FxManager");
            // Only the GameObjects of the two effect prefabs are stored; the
            // CFX_AutoDestructShuriken component itself is not kept.
            fx.m_WinFx = Prefab<CFX_AutoDestructShuriken>("WinFx").gameObject;
            fx.m_LoseFx = Prefab<CFX_AutoDestructShuriken>("LoseFx").gameObject;
        });
    }

    /// <summary>
    /// A null parent leaves the object parentless. Otherwise it goes under the transform of the
    /// parent component's object, so passing any component of a panel parents the new object to
    /// that panel.
    /// </summary>
    static GameObject Go(string name, Component parent)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    /// <summary>
    /// Each call makes a new object: two calls with the same parent make two sibling objects, not
    /// one object with two components.
    /// </summary>
    static T Add<T>(string name, Component parent) where T : Component => Go(name, parent).AddComponent<T>();

    /// <summary>
    /// Built with no parent, then handed to Host.Prefab. Children added later with this component
    /// as parent go under the prefab, outside the scene.
    /// </summary>
    static T Prefab<T>(string name) where T : Component
    {
        T component = Add<T>(name, null);
        Host.Prefab(component.gameObject);
        return component;
    }

    /// <summary>
    /// Adds a separate PlayClickAudio to the component's object and returns the same component, so
    /// it can wrap Add inline for a Button or a Toggle alike.
    /// </summary>
    static T Sound<T>(T component) where T : Component
    {
        component.gameObject.AddComponent<PlayClickAudio>().m_AudioName = "Click_da";
        return component;
    }
}
