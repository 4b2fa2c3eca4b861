// Stand-in for the vendor's licence server, which can't be had here: it refuses every key and
// reports no activation, so the product stays the demo.
namespace PrinoVex.Gadgets
{
    internal static class LicenceServer
    {
        /// <summary>Whether this copy has been activated: never, here.</summary>
        internal static bool IsActivated()
        {
            return false;
        }

        /// <summary>Sends the key for the product; the answer is always a refusal.</summary>
        internal static bool Activate(string company, string product, string key, out string reply)
        {
            reply = "The licence server refused the key for " + product + ".";
            return false;
        }
    }
}
