/*
 * Looks strings up by name in the "<base>.Lang" resource table of this assembly;
 * ReInitializeResources swaps the base name.
 */
using System.Text;

using RoboRally;
using System.Resources;

namespace RoboRally {
	static class RrApp {
		static ResourceManager rm = new ResourceManager("RoboRally.Lang", typeof(RrApp).Assembly);
		public static void ReInitializeResources(string projectName) {
			rm = new ResourceManager(projectName + ".Lang", typeof(RrApp).Assembly);
		}

		public static string GetString(string name) {
			return rm.GetString(name);
		}
	}
}
