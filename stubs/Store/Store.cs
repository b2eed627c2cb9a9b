// Stand-in for the store and rewarded-video SDK the game was built with: its side is missing from the scripts, and
// there is no store or ad network here. It answers the game's own callbacks at once: the full game is on sale but
// not bought, there is nothing to restore, and no video loads. Only a test may make a purchase answer bought.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

public static class Store
{
    public const string FullGame = "BuyFullGame";

    // Set by tests alone: the store then answers a purchase, and a restore, with the full game bought.
    internal static bool answerBought;

    public static void GetProducts(Action<bool, HashSet<string>> onResult)
    {
        onResult(true, new HashSet<string> { FullGame });
    }

    public static void Buy(Action<bool> onBought)
    {
        onBought(answerBought);
    }

    public static void Restore(Action<bool, HashSet<string>> onRestored)
    {
        onRestored(true, answerBought ? new HashSet<string> { FullGame } : new HashSet<string>());
    }

    public static void ShowRewardedVideo(Action onFailedToLoad)
    {
        onFailedToLoad();
    }
}
