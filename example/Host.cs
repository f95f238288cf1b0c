/*
 * The engine's part of the program, which Unity would play: builds the scene's objects as the
 * game's scene holds them, lets GameBoot start the game, runs frames, and carries out commands that
 * stand for taps and game events:
 *   Type.Method args           on the scene's component of that type, or on Type.Instance
 *   Type/Object.Method args    on the component of that type on the object of that name
 *   set Type.Member value      sets a public field or property the same way
 *   wait seconds               runs frames for that long
 *   dump                       prints the active objects with their texts, fills and colours
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Wait turns a duration into a count of frames of this length, so at 60 frames a second half a
    /// second becomes 30 frames.
    /// </summary>
    public const float FrameTime = 1 / 60f;

    /// <summary>
    /// Loads the scene. Each script's public fields that are still empty get an object of their
    /// own under the script's object; the lines after that lay out what the scene sets apart.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();
        // The game object is active, so GameBoot's Awake runs here and adds the data managers
        // before any view wakes.
        new GameObject("Game").AddComponent<GameBoot>();
        var canvas = new GameObject("Canvas");
        // The canvas stays inactive while the views are built and rearranged, so the views' Awake
        // methods run only when it is switched on at the end, once every field they read has been
        // filled.
        canvas.SetActive(false);
        var start = Add<StartView>("StartView", canvas.transform);
        var play = Add<PlayView>("PlayView", canvas.transform);
        var shop = Add<ShopView>("ShopView", canvas.transform);
        var equipment = Add<EquipmentView>("EquipmentView", canvas.transform);
        Add<BoxRewardControl>("BoxRewardControl", canvas.transform);
        var prompt = Add<PromptManager>("PromptManager", canvas.transform);

        ((RectTransform)start.LevelProgressTrans).sizeDelta = new Vector2(400, 30);
        Add<Button>("Button", start.RightBottomTrans);
        start.HeadShotTrans.gameObject.AddComponent<TextMeshProUGUI>().text = "HEAD SHOT";
        Move(start.BossHpObj.transform, start.BossHpImg, start.BossNameTxt);
        start.BossHpObj.SetActive(false);
        start.SetView.gameObject.SetActive(false);
        // Add put each field's object directly under its script's object. These lines regroup them
        // under the panel that holds them in the scene, so that showing or hiding the panel shows
        // or hides them too.
        Move(play.SettlementViewObj.transform, play.CurScoreTxt, play.MaxScoreTxt, play.ProgressTxt, play.ContinueBtnObj, play.ContinueCircleImg, play.RestartBtnObj, play.RestartImg);
        Move(play.SuccessImg.transform, play.SuccessBtnObj, play.SuccessEquipTagLevelUpObj, play.SuccessEquipTagNewObj);
        Move(shop.ContentObj.transform, shop.PurchasedGiftTagObj, shop.AdsGoldCoverObj, shop.BuyBoxCoverObj, shop.GoldTxt);
        shop.AllCoverObj.SetActive(false);
        Move(equipment.ContentTrans, equipment.GoldTxt, equipment.WeaponView, equipment.ShieldView, equipment.WeaponLevelUpView);
        ((RectTransform)equipment.WeaponLevelUpView.CountProgressCoverTrans).sizeDelta = new Vector2(300, 30);
        // Add made CellObj a bare object, so it is replaced by one named alike that carries the
        // cell script.
        Object.Destroy(equipment.WeaponView.CellObj);
        equipment.WeaponView.CellObj = Add<WeaponCell>("CellObj", equipment.WeaponView.ContentTrans).gameObject;
        Object.Destroy(equipment.ShieldView.CellObj);
        var shieldCell = Add<ShieldCell>("CellObj", equipment.ShieldView.ContentTrans);
        equipment.ShieldView.CellObj = shieldCell.gameObject;
        shieldCell.UnlockAnim.enabled = false;
        shieldCell.UnlockAnim.gameObject.AddComponent<ShieldCellUnlockAnim>().ShieldCell = shieldCell;
        // The prompt is a template that PromptManager clones and switches on for each label, so
        // the template itself starts hidden.
        prompt.AddGoldTxt.gameObject.SetActive(false);

        // Switching the canvas on wakes every view under it, and the frame that follows lets
        // GameBoot's Start show the start screen.
        canvas.SetActive(true);
        Wait(FrameTime);
    }

    private static T Add<T>(string name, Transform parent) where T : Component
    {
        return (T)Add(typeof(T), name, parent);
    }

    /// <summary>
    /// Builds an object with the type and fills its empty fields in turn. Only public instance
    /// fields declared on the type itself are filled. A GameObject field gets an object that has
    /// only a transform, and a component field gets a child with that component. Each child is
    /// filled by the same call, so EquipmentView's WeaponView field gets a WeaponView child whose
    /// own fields are then filled as well. A field that already holds a value is left as it is.
    /// </summary>
    private static Component Add(Type type, string name, Transform parent)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent);
        // A Transform type cannot be added a second time, so the object's own transform is used
        // instead.
        var component = typeof(Transform).IsAssignableFrom(type) ? obj.transform : obj.AddComponent(type);
        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            var isObject = field.FieldType == typeof(GameObject);
            if (field.GetValue(component) == null && (isObject || typeof(Component).IsAssignableFrom(field.FieldType)))
            {
                var child = Add(isObject ? typeof(Transform) : field.FieldType, field.Name, obj.transform);
                field.SetValue(component, isObject ? child.gameObject : child);
            }
        }
        return component;
    }

    /// <summary>Puts objects under a new parent.</summary>
    private static void Move(Transform parent, params Object[] children)
    {
        // Each child may be a GameObject or a component; a component's whole object is moved.
        foreach (var child in children)
        {
            (child as GameObject ?? ((Component)child).gameObject).transform.SetParent(parent);
        }
    }

    /// <summary>Runs frames of FrameTime for about that many seconds of real time.</summary>
    public static void Wait(float seconds)
    {
        // The count is rounded and is at least one frame: wait 0.5 runs 30 frames, and wait 0 or
        // wait 0.01 runs one.
        for (int i = 0, frames = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < frames; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    public static void Execute(string line)
    {
        // The words are split on spaces, so no argument can hold a space. Malformed input throws,
        // and Program prints the message.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "wait")
        {
            Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (words[0] == "dump")
        {
            foreach (var root in Engine.Roots)
            {
                Dump(root.transform, 0);
            }
        }
        else if (words[0] == "set")
        {
            var (target, name) = Resolve(words[1]);
            // The first public instance member with that name is taken. Its text value is
            // converted with the invariant culture, so 0.5 or true parse the same on any machine.
            var member = target.GetType().GetMember(name, BindingFlags.Instance | BindingFlags.Public).First();
            if (member is FieldInfo field)
            {
                field.SetValue(target, Convert.ChangeType(words[2], field.FieldType, CultureInfo.InvariantCulture));
            }
            else
            {
                var property = (PropertyInfo)member;
                property.SetValue(target, Convert.ChangeType(words[2], property.PropertyType, CultureInfo.InvariantCulture));
            }
            // One frame runs after the change so the scripts can react to it before the next
            // command.
            Wait(FrameTime);
        }
        else
        {
            var (target, name) = Resolve(words[0]);
            // An overload is picked by name and argument count alone. For EquipmentView.Show 0,
            // this is Show(int), called with 0 on the EquipmentView in the scene.
            var method = target.GetType().GetMethods().First(m => m.Name == name && m.GetParameters().Length == words.Length - 1);
            var args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            // DoNotWrapExceptions lets the game's own exception reach Program rather than a
            // TargetInvocationException.
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            Wait(FrameTime);
        }
    }

    /// <summary>Finds the object that "Type.Member" or "Type/Object.Member" names.</summary>
    private static (object, string) Resolve(string path)
    {
        // The split is at the last dot. In WeaponCell/CellObj.X, names holds WeaponCell and
        // CellObj, and the member is X.
        var dot = path.LastIndexOf('.');
        var names = path[..dot].Split('/');
        // Types are matched by simple name only, so SceneMgr is found despite its namespace.
        var type = typeof(GameBoot).Assembly.GetTypes().First(t => t.Name == names[0]);
        // A type that is not a component is reached through its static Instance property. With one
        // name, a component is searched for among inactive objects as well. With an object name,
        // the search takes the first object of that name, in tree order, that carries the
        // component.
        var target = !typeof(Component).IsAssignableFrom(type) ? type.GetProperty("Instance")?.GetValue(null)
            : names.Length == 1 ? Object.FindObjectOfType(type, true)
            : Engine.Roots.SelectMany(All).Where(go => go.name == names[1]).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
        return (target ?? throw new ArgumentException("nothing in the scene answers to " + path[..dot]), path[(dot + 1)..]);
    }

    private static IEnumerable<GameObject> All(GameObject obj)
    {
        // Lists an object before its children, depth first.
        return Enumerable.Range(0, obj.transform.childCount).SelectMany(i => All(obj.transform.GetChild(i).gameObject)).Prepend(obj);
    }

    private static void Dump(Transform trans, int depth)
    {
        // Uses activeSelf, so an inactive object hides its whole subtree from the dump.
        if (!trans.gameObject.activeSelf)
        {
            return;
        }
        var line = new string(' ', depth * 2) + trans.gameObject.name;
        var text = trans.GetComponent<TextMeshProUGUI>();
        if (text)
        {
            line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        }
        var image = trans.GetComponent<Image>();
        // Only a partial fill is printed, with up to three decimals: a quarter fill prints fill
        // 0.25.
        if (image && image.fillAmount < 1)
        {
            line += " fill " + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture);
        }
        var graphic = trans.GetComponent<Graphic>();
        // Colours are compared by their printed form, so only colours that differ from white in
        // print are listed.
        if (graphic && graphic.color.ToString() != Color.white.ToString())
        {
            line += " " + graphic.color;
        }
        Console.WriteLine(line);
        for (int i = 0; i < trans.childCount; i++)
        {
            Dump(trans.GetChild(i), depth + 1);
        }
    }
}
