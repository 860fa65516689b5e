using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Reaches Form1's private members, pumps the UI thread, isolates the store.</summary>
static class T
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    public static readonly string StubsRun = Path.GetFullPath(Path.Combine(Bin, "..", "stubs", "run"));
    public static readonly string StubsUpdate = Path.GetFullPath(Path.Combine(Bin, "..", "stubs", "update"));

    public static object Call(object target, string name, params object[] args)
    {
        Type type = target as Type ?? target.GetType();
        MethodInfo method = type.GetMethods(All).Single(m => m.Name == name && m.GetParameters().Length == args.Length
            && m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
        try
        {
            return method.Invoke(target is Type ? null : target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    public static V Get<V>(object target, string name)
    {
        return (V)target.GetType().GetField(name, All).GetValue(target);
    }

    public static void Set(object target, string name, object value)
    {
        target.GetType().GetField(name, All).SetValue(target, value);
    }

    /// <summary>A fresh working folder, so SqliteHelper makes a new store.</summary>
    public static string NewStore()
    {
        string dir = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.CurrentDirectory = dir;
        return dir;
    }

    /// <summary>Pumps the UI thread until the condition holds or the time is up.</summary>
    public static bool WaitUntil(Func<bool> condition, int seconds = 30)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.Elapsed.TotalSeconds < seconds)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return condition();
    }

    /// <summary>Runs the action while closing every modal dialog it opens; returns their captions.</summary>
    public static List<string> DismissingDialogs(Action action)
    {
        List<string> captions = new List<string>();
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    captions.Add(form.Text);
                    form.Close();
                }
            };
            timer.Start();
            action();
        }
        return captions;
    }

    /// <summary>Form1 as Program.Main creates it, loaded and shown.</summary>
    public static Form1 StartForm()
    {
        SoftLicenseCfg.CanUse = false;
        SoftLicenseCfg.IsVip = false;
        Form1 form = new Form1();
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>Form1 started, then licensed by the test (behind the licence check), with a tab open.</summary>
    public static Form1 StartBehindLicence(string tab)
    {
        NewStore();
        ResetCatalogue();
        Form1 form = StartForm();
        SoftLicenseCfg.CanUse = true;
        Get<TabPage>(form, tab).Enabled = true;
        Get<TabControl>(form, "tabMain").SelectedTab = Get<TabPage>(form, tab);
        Application.DoEvents();
        return form;
    }

    /// <summary>A grid's cells as text, row by row.</summary>
    public static List<string[]> Rows(Form form, string grid)
    {
        return Get<DataGridView>(form, grid).Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value as string).ToArray()).ToList();
    }

    /// <summary>Runs the action with an xdg-open on PATH that records its argument; returns that argument.</summary>
    public static string OpenedAddress(Action action)
    {
        string dir = Path.Combine(Path.GetTempPath(), "opener-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string opened = Path.Combine(dir, "opened");
        File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\nprintf %s \"$1\" > " + opened + ".tmp && mv " + opened + ".tmp " + opened + "\n");
        Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
        try
        {
            action();
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
        WaitUntil(() => File.Exists(opened));
        return File.Exists(opened) ? File.ReadAllText(opened) : null;
    }

    /// <summary>Runs the action with every outside host unreachable (the proxy points at a closed port).</summary>
    public static void Unreachable(Action action)
    {
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
        try
        {
            action();
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
        }
    }

    /// <summary>Has the stand-in serve this catalogue instead of stubs/data/catalogue.json.</summary>
    public static void UseCatalogue(string json)
    {
        Directory.CreateDirectory(StubsRun);
        File.WriteAllText(Path.Combine(StubsRun, "catalogue.json"), json);
    }

    public static void ResetCatalogue()
    {
        File.Delete(Path.Combine(StubsRun, "catalogue.json"));
    }
}
