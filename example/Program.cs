// The start: plays Unity's part for the game. It builds the scene, then runs the frames, 60 a
// second, from the commands on standard input, one a line: "tap" (one frame with the mouse button
// down) or "wait SECONDS"; end of input ends it. After each command it prints one line.
using Assets.Scripts.Game.Core;
using System;
using System.Globalization;
using UnityEngine;

Scene.Build();
Engine.Step();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 1 && words[0] == "tap")
    {
        Engine.Step(true);
    }
    else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
        {
            Engine.Step();
        }
    }
    else
    {
        Console.WriteLine(words.Length == 0 ? "" : "commands: tap, wait SECONDS");
        continue;
    }
    Console.WriteLine(Describe());
}

static string Describe()
{
    GameManagers managers = GameManagers.inst;
    Player player = Player.inst;
    var ui = MainUI.inst.GetComponent<FairyGUI.UIPanel>().ui;
    string text = string.Format("state={0} score={1} power={2} combo={3} player={4} {5}", managers.gameState,
        ui.GetChild("score").asTextField.text, ui.GetChild("pow").asTextField.text, player._comboCnt,
        (Vector2)player._transform.position, !player._gameObject.activeSelf ? "gone" : player._isOuter ? "outside" : "inside");
    int idx = managers.GetCircleIndex(player._atCirleGround);
    if (idx >= 0)
    {
        text += " circle=" + Circle(player._atCirleGround);
        text += idx + 1 < managers.CircleCount ? " next=" + Circle(managers.GetCircleAt(idx + 1)) : "";
    }
    return text;
}

static string Circle(CircleGroundLine cg)
{
    return string.Format("#{0} {1} r={2:F2}", cg._idx, (Vector2)cg.GetCenterPoint(), cg.Radius);
}
