// Stand-in for the app's platform head: starts the app on the text screen and reads the user's
// commands, one a line, from standard input.
using System;
using Stubs.Host;

var screen = new Screen();
screen.Start();
screen.Print();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
    {
        Console.WriteLine("> " + line);
    }
    bool running = true;
    try
    {
        running = screen.Execute(line.Trim());
    }
    catch (Exception e)
    {
        Console.WriteLine("[error] " + e.Message);
    }
    screen.Print();
    if (!running)
    {
        break;
    }
}
