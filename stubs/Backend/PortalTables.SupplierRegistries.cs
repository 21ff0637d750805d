// Stand-in for the portal back end's database: the supplier registry tables.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        /// <summary>Supplier registries; a removed registry stays with IsActive false.</summary>
        public List<SupplierRegistryDto> SupplierRegistries { get; } = new();

        /// <summary>Files shown on the registry launch page, shared by all registries.</summary>
        public List<CustomersAttachmentDto> RegistryAttachments { get; } = new();

        /// <summary>Registrations of parties in registries, at most one per registry and party.</summary>
        public List<SupplierRegistriesRegistrationDto> SupplierRegistrations { get; } = new();
    }
}
