// Stand-in for the vendor's licence (activation) server, which cannot be reached from here.
// It always refuses: it confirms no activation and accepts no key.
namespace Licensing
{
    public static class LicenseServer
    {
        /// <summary>
        /// The file limits (EDB, OST, PST, NSF, MBOX, MSG, EML) of the licence activated on this
        /// machine for the product, or null when the server confirms none. The stand-in confirms none.
        /// </summary>
        public static string[] ConfirmActivation(string product, string machineId)
        {
            return null;
        }

        /// <summary>Sends a key to activate; returns the server's answer. The stand-in refuses.</summary>
        public static string Activate(string product, string key, string machineId)
        {
            return "Activation refused: the licence server did not accept the key.";
        }
    }
}
