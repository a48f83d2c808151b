// Stand-in for the phone's share sheet: prints the file and the text it is handed.
using System;

public static class ShareSheet
{
    public static void Share(string filePath, string text) => Console.WriteLine("share sheet: " + filePath + " \"" + text + "\"");
}
