/*
 * Game components are built by hand on an empty scene and driven through the engine, either frame
 * by frame with Engine.Frame or by simulated seconds with Engine.Wait, and then their visible
 * state is checked. The cases cover the bug sprite, the gem change effect, pot items, label
 * translation, the viewport camera and EncryptedData. The last case also reads the captured log.
 */
using System;
using IapExtension;
using UnityEngine;
using Xunit;

public class GameTests : EngineTest
{
    [Fact]
    public void BugSpriteSwapsEveryTenFrames()
    {
        var bug = new GameObject("Bug");
        UISprite sprite = bug.AddComponent<UISprite>();
        bug.AddComponent<BugSprite>().sprite = sprite;
        // The array has 31 slots so that it can be indexed by the 1-based frame number. Slot 0
        // stays unused.
        string[] seen = new string[31];
        for (int frame = 1; frame <= 30; ++frame)
        {
            Engine.Frame();
            seen[frame] = sprite.spriteName;
        }
        // No name is set before the tenth frame. After that the name alternates every ten frames:
        // bug0 on frames 10 to 19, bug1 on frames 20 to 29, and bug0 again on frame 30.
        Assert.Null(seen[9]);
        Assert.Equal(new[] { "bug0", "bug0", "bug1", "bug1", "bug0" }, new[] { seen[10], seen[19], seen[20], seen[29], seen[30] });
    }

    [Fact]
    public void GemChangeEffectShowsMovesFadesAndHides()
    {
        var gem = new GameObject("GemEffect");
        var effect = gem.AddComponent<GemChangeEffect>();
        effect.gemLabel = gem.AddComponent<UILabel>();
        effect.startColor = new Color(1f, 1f, 0f, 1f);
        effect.destColor = new Color(1f, 0f, 0f, 0f);
        // The effect object starts inactive, so the assertion below shows that PlayGemChangeEffect
        // activates it.
        gem.SetActive(false);

        effect.PlayGemChangeEffect(5);
        Assert.True(gem.activeSelf);
        Assert.Equal("+5", effect.gemLabel.text);
        // By 0.22 s the move and the fade have both finished. The object stays visible at 1.12 s
        // and is hidden by 1.32 s.
        Engine.Wait(0.22);
        Assert.Equal(new Vector3(0f, -25f, 0f), gem.transform.localPosition);
        Assert.Equal(effect.destColor, effect.gemLabel.color);
        Engine.Wait(0.9);
        Assert.True(gem.activeSelf);
        Engine.Wait(0.2);
        Assert.False(gem.activeSelf);

        effect.PlayGemChangeEffect(-3);
        Assert.Equal("-3", effect.gemLabel.text);
        // The insufficient-gem effect replaces the "-3" text and puts the object back at local
        // zero, even though another effect was just started.
        effect.PlayInsufficientGemEffect();
        Assert.Equal("余额不足", effect.gemLabel.text);
        Assert.Equal(Vector3.zero, gem.transform.localPosition);
    }

    [Fact]
    public void PotItemIsCopiedUnderItsParentPlacedAndTyped()
    {
        var template = new GameObject("Pot");
        var item = template.AddComponent<Item>();
        item.tex1 = NewChild("Tex1", template).AddComponent<UITexture>();
        item.tex2 = NewChild("Tex2", template).AddComponent<UITexture>();
        var parent = new GameObject("Pots");
        parent.transform.localPosition = new Vector3(1f, 1f, 0f);

        Item pot = Item.CreatePotItem(template, parent);
        Assert.NotSame(item, pot);
        Assert.Same(parent.transform, pot.transform.parent);
        Assert.Same(pot.transform, pot.tex1.transform.parent);
        // UpdatePosition(1, 2) puts the copy at world x -1.05 and y -3.4. Those values include the
        // parent's offset of 1 on each axis, set above.
        pot.UpdatePosition(1, 2);
        Assert.Equal(-1.05f, pot.transform.position.x, 4);
        Assert.Equal(-3.4f, pot.transform.position.y, 4);

        pot.SetPointType(1);
        Assert.Equal((true, false), (pot.tex1.gameObject.activeSelf, pot.tex2.gameObject.activeSelf));
        pot.SetPointType(2);
        Assert.Equal((false, true), (pot.tex1.gameObject.activeSelf, pot.tex2.gameObject.activeSelf));
        // The template's own child is untouched, so SetPointType acts on the copy's children only.
        Assert.True(item.tex1.gameObject.activeSelf);
    }

    [Fact]
    public void TextInternationalTranslatesItsLabelAtStart()
    {
        var title = new GameObject("Title");
        UILabel label = title.AddComponent<UILabel>();
        label.text = "Kill it";
        title.AddComponent<TextInternational>().label = label;
        Engine.Frame();
        // The text changes on the first frame, when Start runs.
        Assert.Equal("Kill it!", label.text);
    }

    [Fact]
    public void ViewportCameraFitsTheAreaBetweenItsCorners()
    {
        var main = new GameObject("Camera") { tag = "MainCamera" };
        main.AddComponent<Camera>();
        var viewport = new GameObject("Viewport").AddComponent<UIViewport>();
        viewport.topLeft = new GameObject("TopLeft").transform;
        viewport.topLeft.position = new Vector3(-3f, 2f, 0f);
        viewport.bottomRight = new GameObject("BottomRight").transform;
        viewport.bottomRight.position = new Vector3(3f, -2f, 0f);
        Engine.Frame();
        Camera camera = viewport.GetComponent<Camera>();
        // The expected rect comes from Camera.WorldToScreenPoint with size 5 on a 960×640 screen.
        // For x = -3 the result is 0.5 + (-3)/15 = 0.3 of the width, and for y = 2 it is 0.5 +
        // 2/10 = 0.7 of the height. Comparing the ToString forms rounds both sides to two
        // decimals.
        Assert.Equal(new Rect(0.3f, 0.3f, 0.4f, 0.4f).ToString(), camera.rect.ToString());
        Assert.Equal(0.4f, camera.orthographicSize, 4);
    }

    [Fact]
    public void EncryptedDataKeepsValuesAndRejectsBadInput()
    {
        var number = new EncryptedData<int>(1234);
        Assert.Equal(1234, number.Value);
        Assert.DoesNotContain("1234", number.EncryptedValue);
        // Passing false makes the string be read as an already encoded value, which is how a
        // stored value is decoded.
        Assert.Equal("主题", new EncryptedData<string>(new EncryptedData<string>("主题").EncryptedValue, false).Value);
        var date = new DateTime(2026, 12, 13, 18, 30, 0);
        Assert.Equal(date, new EncryptedData<DateTime>(date).Value);

        string kept = number.EncryptedValue;
        // An invalid encoded string throws FormatException and leaves the previous value in place.
        Assert.Throws<FormatException>(() => number.EncryptedValue = "not base64!");
        Assert.Equal(kept, number.EncryptedValue);

        // Decoding a string's encoding as an int gives 0, and the FormatException is logged
        // instead of thrown.
        Assert.Equal(0, new EncryptedData<int>(new EncryptedData<string>("abc").EncryptedValue, false).Value);
        Assert.Contains("FormatException", Log);
    }
}
