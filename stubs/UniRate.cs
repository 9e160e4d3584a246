// Stand-in for UniRate, the store's rating prompt: the prompt prints a line.
using System;

public class UniRate
{
    public static UniRate Instance { get; } = new UniRate();

    public void ShowPrompt()
    {
        Console.WriteLine("UniRate: rate this game?");
    }
}
