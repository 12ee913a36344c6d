/*
 * Tests one game component at a time. Each test starts a host at the main menu, adds the component
 * to a fresh GameObject and advances time with Do("wait ..."). It then checks either the host's
 * output lines, such as "[voice] Esci", or the state of the component and its transform. Labelled
 * builds a button-like object with a child TextMeshProUGUI whose text is a localisation key.
 * Settings such as blind mode, dyslexic mode and the time scale are changed directly on the game's
 * singletons between steps.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Components a scene can hold, each in a short host beside the game's managers.</summary>
public class ComponentTests
{
    static Play Host() => new Play().ToMainMenu();

    static GameObject Labelled(string name, string text)
    {
        var go = new GameObject(name);
        var label = new GameObject(name + " Label").AddComponent<TextMeshProUGUI>();
        label.text = text;
        label.transform.SetParent(go.transform, false);
        return go;
    }

    [Fact]
    public void SpeakTextSpeaksItsText()
    {
        var play = Host();
        var speaker = new GameObject("Speaker").AddComponent<SpeakText>();
        // "menu_esci" is a localisation key; the test expects its spoken form "Esci" within one
        // second of Speak.
        Play.Field(speaker, "text", "menu_esci");
        speaker.Speak(true);
        Assert.True(play.Until("[voice] Esci", 1));
    }

    [Fact]
    public void ReadOnSelectedSpeaksTheLabelInBlindModeOnly()
    {
        var play = Host();
        GameObject button = Labelled("Button", "menu_options");
        button.AddComponent<ReadOnSelected>();
        play.Do("wait 1").New();
        EventSystem.current.SetSelectedGameObject(button);
        Assert.DoesNotContain("[voice]", play.Do("wait 1").New());
        AccesibilityManager.Instance.blindMode = true;
        // Another object is selected first because SetSelectedGameObject returns early when the
        // button is already selected, and reselecting it would fire no OnSelect.
        EventSystem.current.SetSelectedGameObject(Labelled("Other", "menu_esci"));
        EventSystem.current.SetSelectedGameObject(button);
        Assert.True(play.Until("[voice] Opzioni", 1));
    }

    [Fact]
    public void TranslateTextTranslatesAndFollowsTheDyslexicFont()
    {
        var play = Host();
        GameObject title = Labelled("Title", "menu_options");
        title.AddComponent<TranslateText>();
        play.Do("wait 0.1");
        var label = title.GetComponentInChildren<TMP_Text>();
        Assert.Equal("Opzioni", label.text);
        Assert.Same(AccesibilityManager.Instance.standardFontAsset, label.font);
        var legacy = new GameObject("Legacy").AddComponent<Text>();
        legacy.gameObject.AddComponent<TranslateText>();
        play.Do("wait 0.1");
        // The font checks follow this assignment with no wait, so both kinds of label must switch
        // to the dyslexic fonts at once.
        SharedDataHandler.Instance.Data.DyslexicMode = true;
        Assert.Same(AccesibilityManager.Instance.dyslexicFontAsset, label.font);
        Assert.Same(AccesibilityManager.Instance.dysFontAsset, legacy.font);
    }

    [Fact]
    public void DelayedSpeakVoicesSpeaksEveryLineWithoutALeague()
    {
        var play = Host();
        SharedDataHandler.Instance.Data.league = null;
        var voices = new GameObject("Voices").AddComponent<DelayedSpeakVoices>();
        voices.speakArray = new[] { new SpeakInfo { localizationID = new[] { "lore_intro1" } }, new SpeakInfo { localizationID = new[] { "menu_esci" }, wait = 1 } };
        Assert.True(play.Until("[voice] Esci", 20));
    }

    [Fact]
    public void TweensMoveAndComeBack()
    {
        var play = Host();
        var beat = new GameObject("Beat").AddComponent<TweenOnBeat>();
        beat.amount = new Vector3(1, 1, 1);
        beat.time = 0.5f;
        beat.easetype = iTween.EaseType.linear;
        var decorator = new GameObject("Decorator").AddComponent<DecoratorTween>();
        decorator.amount = new Vector3(0, 2, 0);
        decorator.time = 0.5f;
        decorator.looptype = iTween.LoopType.pingPong;
        decorator.EaseType = iTween.EaseType.linear;
        // New objects start at scale 1 and y 0. With linear easing, after 0.5 s both should be
        // near their end: scale x about 2 and decorator y about 2.
        play.Do("wait 0.5");
        Assert.InRange(beat.transform.localScale.x, 1.8f, 2f);
        Assert.InRange(decorator.transform.position.y, 1.8f, 2f);
        // With time frozen, the beat must hold its scale while the ping-pong decorator goes back
        // to near 0, so only the decorator is expected to run on unscaled time.
        Time.timeScale = 0;
        play.Do("wait 0.5");
        Assert.InRange(beat.transform.localScale.x, 1.8f, 2f);
        Assert.InRange(decorator.transform.position.y, 0f, 0.2f);
        Time.timeScale = 1;
        play.Do("wait 0.5");
        Assert.InRange(beat.transform.localScale.x, 1f, 1.2f);
    }

    [Fact]
    public void WeaponFiresOncePerCooldown()
    {
        var play = Host();
        var bullet = Engine.MarkAsset(new GameObject("Bullet"));
        bullet.AddComponent<Bullet>();
        var weapon = new GameObject("Weapon").AddComponent<Weapon>();
        Play.Field(weapon, "audioSource", weapon.gameObject.AddComponent<AudioSource>());
        Play.Field(weapon, "weaponSound", AudioClip.Create("Shot", 4410, 1, 44100, false));
        Play.Field(weapon, "bulletPrefab", bullet);
        Play.Field(weapon, "muzzlePosition", weapon.transform);
        int Bullets() => Engine.FindAll<Bullet>().Count();
        weapon.Fire();
        weapon.Fire();
        Assert.Equal(1, Bullets());
        // Two calls in a row give one bullet. After 0.35 s a third call fires again, yet the count
        // stays 1 with two "[sound] Shot" lines, so the first bullet is gone by then.
        play.Do("wait 0.35");
        weapon.Fire();
        Assert.Equal(1, Bullets());
        Assert.Equal(2, play.New().Split('\n').Count(l => l == "[sound] Shot"));
    }

    [Fact]
    public void AutomaticQualityManagerLowersTheQualityAtALowFrameRate()
    {
        var play = Host();
        play.Do("wait 10");
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        // At 20 frames per second for 15 s, the level must fall below the starting 3 and dynamic
        // resolution must be on.
        play.Do("fps 20", "wait 15");
        Assert.True(QualitySettings.GetQualityLevel() < 3);
        Assert.True(Camera.main.allowDynamicResolution);
    }
}
