using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the engine stand-in's static state (the scene, the managers' statics), so they
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example host's scene and runs its commands, returning what they printed.
/// </summary>
static class Scene
{
    public static string Load(params string[] commands)
    {
        Host.LoadScene();
        return Run(commands);
    }

    public static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                Host.Run(command);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
