/*
 * Looks up localized strings in the assembly's "<name>.Lang" resources. ReInitializeResources
 * switches the base name, and GetString returns null for an unknown key.
 */
using System.Text;
using System.Reflection;
using System.Resources;

namespace RoboRally
{
    static class RrApp
    {
        static ResourceManager rm = new ResourceManager("RoboRally.Lang", Assembly.GetAssembly(typeof(RrApp)));

        public static void ReInitializeResources(string projectName)
        {
            rm = new ResourceManager(projectName + ".Lang", Assembly.GetAssembly(typeof(RrApp)));
        }
        public static string GetString(string name)
        {
            return rm.GetString(name);
        }
    }
}
