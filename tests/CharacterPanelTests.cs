using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: these tests run one at a time, in this one class.
public class CharacterPanelTests
{
    StringWriter output = new StringWriter();

    // A first start: no save, the scene built by the start, the panel opened from the menu.
    string Open()
    {
        File.Delete("PlayerPrefs.txt");
        Program.Build();
        Console.SetOut(output);
        return Program.Run("characters");
    }

    // What was written since the last call: sounds, ads, the store.
    string Written()
    {
        string written = output.ToString();
        output.GetStringBuilder().Clear();
        return written;
    }

    static Transform Character(string name) => Program.panel.characterAnchor.Find(name);

    [Fact]
    public void OpenShowsTheCharacterInUseCentredAndLarge()
    {
        Assert.Equal("characters | Ladybug | 1/5 | play | buttons: play ads | coins 0", Open());
        Assert.Equal(0f, Program.panel.characterAnchor.position.x, 3);
        Assert.Equal(1.2f, Character("Ladybug").localScale.x, 3);
        Assert.Equal(0.6f, Character("Beetle").localScale.x, 3);
        Assert.False(Program.panel.priceObj.activeSelf);
        Assert.False(Program.menu.activeSelf);
        Assert.False(SDKManager.Instance.bannerShown);
    }

    [Fact]
    public void DragStepsOneCharacterAndSpringsBackPastEitherEnd()
    {
        Open();
        Written();
        Assert.Equal("characters | Beetle | 1/5 | price 20 | buttons: play ads | coins 0", Program.Run("drag -252"));
        Assert.Contains("sound UIScrollTap", Written());
        Assert.Equal(-0.7f, Program.panel.characterAnchor.position.x, 3);
        Assert.Equal(1.2f, Character("Beetle").localScale.x, 3);
        Assert.Equal(-1f, Character("Beetle").localPosition.z, 3);
        Assert.Equal(0.6f, Character("Ladybug").localScale.x, 3);

        Assert.StartsWith("characters | Ladybug |", Program.Run("drag 800"));
        Assert.Equal(0f, Program.panel.characterAnchor.position.x, 3);
        Assert.StartsWith("characters | Butterfly |", Program.Run("drag -2500"));
        Assert.Equal(-2.8f, Program.panel.characterAnchor.position.x, 3);
    }

    [Fact]
    public void CloseTurnsThePanelOffAndShowsTheMenu()
    {
        Open();
        Assert.Equal("menu | coins 0", Program.Run("close"));
        Assert.False(Program.panel.gameObject.activeSelf);
        Assert.False(Program.panel.characterLight.gameObject.activeSelf);
        Assert.False(Program.panel.characterAnchor.gameObject.activeSelf);
        Assert.True(Program.menu.activeSelf);
    }

    [Fact]
    public void BuyingWithCoinsUnlocksOnlyWhenThereAreEnough()
    {
        Open();
        GameManager.Coin = 30;
        Program.Run("drag -252");
        Written();
        Assert.Equal("characters | Beetle | 2/5 | play | buttons: play ads | coins 10 | unlocked!", Program.Run("play"));
        Assert.Contains("sound UIGachaResult", Written());
        Assert.Equal(10, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("Character002"));
        Assert.Equal("characters | Beetle | 2/5 | play | buttons: play ads | coins 10", Program.Run("wait 2"));

        Program.Run("drag -252");
        Written();
        Assert.Equal("characters | Firefly | 2/5 | price 50 | buttons: play ads | coins 10", Program.Run("play"));
        Assert.Contains("sound UIGetWing", Written());
    }

    [Fact]
    public void SelectingAnUnlockedCharacterMakesItTheOneInUse()
    {
        Open();
        GameManager.Coin = 20;
        Program.Run("drag -252");
        Program.Run("play");
        Assert.Equal("menu | coins 0", Program.Run("play"));
        Assert.Equal("002", GameManager.mCurrentCharId);
        Assert.Equal("002", PlayerPrefs.GetString("CurrentCharId"));

        Assert.StartsWith("characters | Beetle |", Program.Run("characters"));
        Assert.Equal("menu | coins 0", Program.Run("play"));
        Assert.Equal("002", GameManager.mCurrentCharId);
    }

    [Fact]
    public void TheSaveSurvivesARestart()
    {
        Open();
        GameManager.Coin = 30;
        Program.Run("drag -252");
        Program.Run("play");
        Program.Run("play");

        Program.Build();
        Assert.Equal("characters | Beetle | 2/5 | play | buttons: play ads | coins 10", Program.Run("characters"));
        Assert.Equal(0.6f, Character("Ladybug").localScale.x, 3);
    }

    [Fact]
    public void InAppPurchaseUnlocksOnlyWhenTheStorePays()
    {
        Open();
        Assert.Equal("characters | Butterfly | 1/5 | price 200 | buttons: play buy | coins 0", Program.Run("drag -1008"));
        Written();
        Assert.Equal("characters | Butterfly | 1/5 | price 200 | buttons: play buy | coins 0", Program.Run("buy"));
        Assert.Contains("not bought", Written());

        SDKManager.Instance.testPays = true;
        Assert.Equal("characters | Butterfly | 2/5 | play | buttons: play ads | coins 0 | unlocked!", Program.Run("buy"));
        Assert.Contains("sound UIGachaResult", Written());
        Assert.Equal(1, PlayerPrefs.GetInt("Character005"));
    }

    [Fact]
    public void RestoreUnlocksACharacterOrSetsOnlyTheVipFlag()
    {
        Open();
        Program.Run("drag -504");
        Program.panel.RestoreOK("restored.vip");
        Assert.Equal("characters | Firefly | 1/5 | price 50 | buttons: play ads | coins 0", Program.Screen());
        Assert.Contains("_vip\t1", File.ReadAllText("PlayerPrefs.txt"));

        Program.panel.RestoreOK("restored.character003");
        Assert.Equal("characters | Firefly | 2/5 | play | buttons: play ads | coins 0", Program.Screen());
    }

    [Fact]
    public void RewardedAdGivesCoinsAndNoVideoHidesTheAdButton()
    {
        Open();
        Assert.Equal("characters | Ladybug | 1/5 | play | buttons: play ads | coins 20", Program.Run("ads"));
        Assert.Equal(20, PlayerPrefs.GetInt("Coin"));

        SDKManager.Instance.videoReady = false;
        Assert.Equal("characters | Beetle | 1/5 | price 20 | buttons: play | coins 20", Program.Run("drag -252"));
        Assert.Equal(0f, Program.panel.playButton.transform.localPosition.x);
    }
}
