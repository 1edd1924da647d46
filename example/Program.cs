// The start: Unity's part for the menu scene and no more. It builds the scene, then each typed line presses the
// button of that name (click, buy, achievements, invite, exit), a frame stepped before it, and the labels are printed.
using System;
using UnityEngine;

MenuManager menu = MenuScene.Load();
Engine.Step();
Print();
string line;
while (!Application.quitting && (line = Console.ReadLine()) != null)
{
    Engine.Step();
    switch (line.Trim())
    {
        case "click": menu.Click(); break;
        case "buy": menu.Buy(); break;
        case "achievements": menu.Achievements(); break;
        case "invite": menu.Invite(); break;
        case "exit": menu.exit(); break;
    }
    Print();
}
// Unity writes the prefs when the program ends
PlayerPrefs.Save();

void Print()
{
    Console.WriteLine("click label: {0} | speed label: {1} | no-ads banner: {2}", menu.ClickNumberString.text, menu.SpeedNumberString.text, menu.NoAdsString.activeSelf ? "shown" : "hidden");
}

public static class MenuScene
{
    /// <summary>The menu scene as the editor sets it up: the managers on one object, the labels and buttons they show.</summary>
    public static MenuManager Load()
    {
        Application.identifier = "it.lorvario.boostxp";

        var scene = new GameObject();
        var menu = scene.AddComponent<MenuManager>();
        scene.AddComponent<OnLineManager>();
        scene.AddComponent<RateUs>();
        scene.AddComponent<FacebookManager>();
        menu.ClickNumberString = new GameObject().AddComponent<UILabel>();
        menu.SpeedNumberString = new GameObject().AddComponent<UILabel>();
        menu.NoAdsString = new GameObject();
        menu.SpeedNumberButton = new GameObject();
        return menu;
    }
}
