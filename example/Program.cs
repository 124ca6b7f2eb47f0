// Does the host's part: builds the objects that the game's scene would hold, calls what the game
// calls at start, then runs frames on typed commands (see README.md).
using System;
using IapExtension;
using Octopus.Android;
using Octopus.Android.CMGC;
using Octopus.Android.DaoYouDao;
using Octopus.Android.Umeng;
using UnityEngine;

// Sets the parent first and the local position after it: assigning transform.parent keeps the
// world position, so only a position written afterwards is relative to the parent.
GameObject Child(string name, GameObject parent, Vector3 position)
{
    var child = new GameObject(name);
    child.transform.parent = parent.transform;
    child.transform.localPosition = position;
    return child;
}

var root = new GameObject("UIRoot");
root.AddComponent<UIRoot>();
Child("Camera", root, new Vector3(0f, 0f, -10f)).AddComponent<Camera>().gameObject.tag = "MainCamera";

var bug = Child("Bug", root, new Vector3(0f, 3f, 0f));
// The BugSprite's sprite field is given the UISprite on its own object.
bug.AddComponent<BugSprite>().sprite = bug.AddComponent<UISprite>();

var gem = Child("GemEffect", root, Vector3.zero);
var effect = gem.AddComponent<GemChangeEffect>();
effect.gemLabel = gem.AddComponent<UILabel>();
effect.startColor = new Color(1f, 1f, 0f, 1f);
effect.destColor = new Color(1f, 1f, 0f, 0f);
// Deactivated after setup, so the effect's scripts get no Update until something activates the
// object again.
gem.SetActive(false);

var title = Child("Title", root, new Vector3(0f, 4f, 0f));
var label = title.AddComponent<UILabel>();
label.text = "Kill it";
title.AddComponent<TextInternational>().label = label;

var viewport = Child("ViewportCamera", root, Vector3.zero).AddComponent<UIViewport>();
viewport.topLeft = Child("TopLeft", root, new Vector3(-3f, 2f, 0f)).transform;
viewport.bottomRight = Child("BottomRight", root, new Vector3(3f, -2f, 0f)).transform;

var pot = Child("Pot", root, new Vector3(0f, -6f, 0f));
var template = pot.AddComponent<Item>();
template.tex1 = Child("Tex1", pot, Vector3.zero).AddComponent<UITexture>();
template.tex2 = Child("Tex2", pot, Vector3.zero).AddComponent<UITexture>();
var pots = Child("Pots", root, Vector3.zero);
// Two rows of three make six pot items, each placed at its row and column and given point type 1.
for (int row = 0; row < 2; ++row)
{
    for (int col = 0; col < 3; ++col)
    {
        Item item = Item.CreatePotItem(pot, pots);
        item.UpdatePosition(row, col);
        item.SetPointType(1);
    }
}

Child("ExitButton", root, new Vector3(4f, 4f, 0f)).AddComponent<ExitButton>();

OctopusCoreAndroid.Instance.Init();
DaoYouDaoAdsAndroid.Instance.Init();
DaoYouDaoPushAndroid.Instance.Init();
UmengStatisticalAnalysisAndroid.Instance.Init();
CMGCAndroid.Instance.Init();
CMGCAndroid.Instance.InitCMGC();
// These handlers only log, so the gem, theme and insufficient-gem events show up on the console.
ShopChargeManager.Instance.OnGemChangedEvent += (val, inc) => Debug.Log("Gems: " + val + " (" + inc + ")");
ShopChargeManager.Instance.OnThemeChangedEvent += themeName => Debug.Log("Theme changed: " + themeName);
ShopChargeManager.Instance.OnInsufficientGemEvent += () => Debug.Log("Not enough gems");
CMGCAndroid.Instance.OnLoginResultEvent += (result, userid, obj) => Debug.Log("Login: " + userid + " result " + result);

// Blocks until standard input ends or the game asks to quit. The scripts added above receive Start
// on the first frame, which runs after the first command line.
Engine.Run(Console.In);
