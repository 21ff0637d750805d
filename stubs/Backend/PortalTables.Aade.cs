// Stand-in for the national business registry's records, read by the registry lookup service.
using SDK.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        /// <summary>VAT number (country code + number, e.g. "EL123") to the registry's record of that company.</summary>
        public Dictionary<string, AadeBasicRecord> AadeRegistry { get; } = new();
    }
}
