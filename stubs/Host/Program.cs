// The host program of the stand-in Android host: starts the app's launcher activity on the fixed
// phone, prints the screen, then takes one command a line until EOF and prints the screen after each;
// at EOF it leaves the app, so the shown screens save their fields.
using System;
using System.IO;
using Android;

const string usage = "commands: tap ID | type ID TEXT | pick ID N | menu ID | dialog positive|negative | file PATH | back | png ID FILE | show";
string data = "appdata";
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else { Console.Error.WriteLine("usage: Host [--data DIR]\n" + usage); return 2; }
}

var driver = new Driver(data);
try
{
    driver.Launch(typeof(steeldesign.MainActivity).Assembly);
    Console.Write(driver.Screen());
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) continue;
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (w[0])
            {
                case "tap" when w.Length == 2: driver.Tap(w[1]); break;
                case "type" when w.Length >= 2: driver.Type(w[1], w.Length == 3 ? w[2] : ""); break;
                case "pick" when w.Length == 3 && int.TryParse(w[2], out int n): driver.Pick(w[1], n); break;
                case "menu" when w.Length == 2: driver.Menu(w[1]); break;
                case "dialog" when w.Length == 2 && (w[1] == "positive" || w[1] == "negative"): driver.DialogButton(w[1] == "positive"); break;
                case "file" when w.Length >= 2: driver.AnswerFile(line.Trim().Substring(5).Trim()); break;
                case "back" when w.Length == 1: driver.Back(); break;
                case "png" when w.Length == 3: driver.SavePng(w[1], w[2]); Console.WriteLine("saved " + w[2]); continue;
                case "show" when w.Length == 1: break;
                default: Console.WriteLine(usage); continue;
            }
        }
        catch (DriverException e)
        {
            Console.WriteLine("error: " + e.Message);
            continue;
        }
        Console.Write(driver.Screen());
        if (driver.Activity.IsFinishing) return 0;
    }
    driver.Close();
    return 0;
}
catch (Exception e)
{
    Console.Out.Flush();
    Console.Error.WriteLine(e);
    return 1;
}
