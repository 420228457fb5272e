// The start: Unity would load a scene and call the scripts; there are no scenes here, so for each type name
// on the command line the player creates a GameObject, adds that component, and runs the engine stand-in's
// frame loop for N frames (or until Application.Quit), the log going to the console.
//   dotnet run --project player -- <ComponentType>... [--frames N]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        int frames = 600;
        var names = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
            else names.Add(args[i]);
        }
        if (names.Count == 0)
        {
            Console.Error.WriteLine("usage: Player <ComponentType>... [--frames N]");
            return 2;
        }
        Assembly scripts = Assembly.Load("Assembly-CSharp");
        Type[] all = scripts.GetTypes();
        var types = new List<Type>();
        foreach (string name in names)
        {
            Type[] found = all.Where(t => t.FullName == name || t.Name == name).Where(t => typeof(Component).IsAssignableFrom(t)).ToArray();
            if (found.Length != 1)
            {
                Console.Error.WriteLine(found.Length == 0 ? "no component named " + name : name + " is ambiguous: " + string.Join(", ", found.Select(t => t.FullName)));
                return 2;
            }
            types.Add(found[0]);
        }
        foreach (Type t in types) new GameObject(t.Name).AddComponent(t);
        int ran = EngineLoop.Run(frames);
        Console.WriteLine("player: ran " + ran + " frames (" + Time.time.ToString("F2") + " s)");
        return 0;
    }
}
