using CosmoONE.PortalService.Dtos;

namespace Application.ViewModels.UserViewModel
{
    public class UserViewModel
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public bool IsSupplier { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string JobTitle { get; set; }
        public DateTime DateCreated { get; set; }
        public AddressDto Address { get; set; }
    }

    public class MiniViewUserViewModel
    {
    }

    public class UserDtoCriteriaViewModel
    {
    }
}
