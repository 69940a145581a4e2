/*
 * Exercises the sample scenes through the same text commands a user types into the host. Each test
 * starts from scene 1 and drives dropdowns, a phone input field, a visual-effect shield and a VFX
 * output event, then checks the resulting component state. Scene objects are looked up again on
 * every access, so a scene load never leaves a test holding an old reference.
 */
using TMPro;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

public class SampleTests : SceneTest
{
    public SampleTests()
    {
        // This runs after the base constructor has booted the host with an empty prefs folder, so
        // every test here begins in scene 1.
        Run("load 1");
    }

    static VisualEffect Shield => Object.FindObjectOfType<testScript>().GetComponent<VisualEffect>();

    [Fact]
    public void SceneOnePlaysMainMenuMusicAndSceneZeroComesBack()
    {
        Assert.Equal("MainMenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Source("MainMenuMusic").isPlaying);

        Run("load 0");
        Assert.True(Menu.MainMenuUIGO.activeSelf);
        Assert.True(Source("Music0").isPlaying);
    }

    [Fact]
    public void DropdownButtonShowsTheErrorOrTheSelectedValues()
    {
        var text = Object.FindObjectOfType<TextMeshProUGUI>();
        Run("click Button OnButtonClick");
        Assert.Equal("Error: Please make a selection", text.text);

        Run("set DropdownWithoutPlaceholder 1", "set DropdownWithPlaceholder 2", "click Button OnButtonClick");
        Assert.Equal("Selected values:\n1 - 2", text.text);
    }

    [Fact]
    public void PhoneFieldFormatsDigitsAndRefusesTheRest()
    {
        var field = Object.FindObjectOfType<TMP_InputField>();
        Run("type Phone 555a123-4567");
        Assert.Equal("(555) 123-4567", field.text);

        // The field already holds ten formatted digits, so one more typed digit must leave the
        // text as it was.
        Run("type Phone 8");
        Assert.Equal("(555) 123-4567", field.text);
    }

    [Fact]
    public void ShieldRadiusJittersAndTheGuiButtonGrowsIt()
    {
        float radius = Shield.GetFloat("Radius");
        Run("wait 0.1");
        Assert.NotEqual(radius, Shield.GetFloat("Radius"));
        Assert.InRange(Shield.GetFloat("Radius"), 0.9f, 1.1f);

        // An empty string means the host printed nothing, so the GUI button was found and ran
        // without a complaint.
        Assert.Equal("", Run("gui DestroyShield"));
        Assert.Equal(1.1f, Shield.GetFloat("Size"), 5);
        Assert.Equal(8, Shield.GetInt("CurrentShields"));
    }

    [Fact]
    public void OutputEventReachesItsListenersOnlyUnderItsName()
    {
        var caller = Object.FindObjectOfType<VFXOutputEventCaller>();
        string received = null;
        VFXEventAttribute attribute = null;
        // The tuple assignment records both the event name and its attribute, so the assertions
        // below can tell whether the listener ran at all.
        caller.OutputEvent.AddListener((name, a) => (received, attribute) = (name, a));

        Run("click Shield SendEvent Other");
        Assert.Null(received);

        Run("click Shield SendEvent " + caller.outputEvent);
        Assert.Equal("OnShieldHit", received);
        Assert.NotNull(attribute);
    }
}
