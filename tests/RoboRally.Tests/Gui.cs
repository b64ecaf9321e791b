using System;
using System.IO;
using System.Reflection;

// libgdiplus and pango are not safe to use from several threads at once: the window tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RoboRally.Tests
{
    // Reaches the window program's private parts the way its own event handlers do.
    static class Gui
    {
        /// <summary>
        /// Map names and data files are resolved from the current directory, so it is pointed at
        /// the test output folder.
        /// </summary>
        public static void UseDataFolder()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        public static T Field<T>(object o, string name)
        {
            // GetField returns null for a misspelt name, which surfaces here as a
            // NullReferenceException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static void Call(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        public static BoardField LoadMap(MakeBoardFieldForm form, string map)
        {
            // The map is loaded into the form's own BoardField, so the form's checks see it.
            form.BoardField.LoadFromFile(map, false);
            return form.BoardField;
        }
    }
}
