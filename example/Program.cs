// The start: plays the engine's part (first scene, frame loop) from the loading screen to the main menu.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static int Main()
        {
            Scenes.Register();
            SceneManager.LoadScene("Loading");
            if (!Engine.RunUntil(Scenes.MenuShown, 60f))
            {
                Console.WriteLine("The main menu was not shown within 60 s of game time.");
                return 1;
            }
            Console.WriteLine("Main menu shown after " + Time.time.ToString("0.0") + " s of game time. Stadiums:");
            foreach (var card in Scenes.StadiumCards())
                Console.WriteLine("  " + card.name + " (" + card._stadiumAlias.text + "): entry fee " + card._entryFees.text + ", prize " + card._rewardAmount.text);
            return 0;
        }
    }
}
