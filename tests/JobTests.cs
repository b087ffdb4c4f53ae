using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One test a job, driven by the typed commands of example/ through the scenes it builds. The
// engine's state is shared, so the tests of this one class run one at a time.
public class JobTests
{
    static readonly string home = Directory.CreateTempSubdirectory().FullName;

    static JobTests()
    {
        Environment.SetEnvironmentVariable("HOME", home);
        Program.Register();
    }

    public JobTests()
    {
        Time.timeScale = 1;
        Application.isQuitting = false;
        Input.mouseButton = false;
        Input.axes.Clear();
        SceneManager.LoadScene(0);
    }

    // Runs the commands and returns what they printed.
    static string Run(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetError(output);
        Program.Run(new StringReader(string.Join("\n", commands)));
        return output.ToString();
    }

    static T Get<T>(string name) where T : class
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static Transform[] Children(string name)
    {
        return GameObject.Find(name).transform.ToArray();
    }

    static object Field(object target, string name)
    {
        return target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void J1_DinoMovesAndFacesItsWay()
    {
        var helmet = GameObject.Find("/Dino/DinoSprite/Helmet").transform;
        var start = GameObject.Find("Dino").transform.position.x;
        Run("axis -1", "wait 1");
        Assert.Equal(start - 10, GameObject.Find("Dino").transform.position.x, 3);
        Assert.False(Get<SpriteRenderer>("DinoSprite").flipX);
        Assert.Equal(new Vector3(-0.15f, 1.02f, 0), helmet.localPosition);
        Assert.Equal(Quaternion.Euler(0, 0, -42.84f), helmet.localRotation);
        foreach (var axis in new[] { "1", "0" })
        {
            Run("axis " + axis, "wait 0.02");
            Assert.True(Get<SpriteRenderer>("DinoSprite").flipX);
            Assert.Equal(new Vector3(0.15f, 1.02f, 0), helmet.localPosition);
            Assert.Equal(Quaternion.Euler(0, 0, 42.84f), helmet.localRotation);
        }
    }
}
