// Stand-in for the billing service's DTO library: an application the party has bought.
namespace Billing.API.DTOs.Models
{
    public class ApplicationDto
    {
    }
}
