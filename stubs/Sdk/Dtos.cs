// Stand-in for the maker's SDK response types: the shapes the registration and registry-lookup calls
// return, with the member names the callers read.
using CosmoONE.PortalService.Dtos;

namespace SDK.Dtos
{
    public class CheckVatResponseDto
    {
        public bool Success { get; set; }
        /// <summary>The matching organizations, or on failure one entry whose Description holds the error.</summary>
        public List<OrganizationDto> Data { get; set; } = new();
    }

    public class UserCreationResponseDto
    {
        public bool success { get; set; }
        public int id { get; set; }
    }

    public class OrganizationCreationResponseDto
    {
        public bool success { get; set; }
        public int adminpartyid { get; set; }
    }

    /// <summary>The business registry's answer, nested as the registry's web service returns it.</summary>
    public class AadeResponseDto
    {
        public AadeInfo info { get; set; }
    }

    public class AadeInfo
    {
        public AadeBody body { get; set; }
    }

    public class AadeBody
    {
        public AadeMethodResponse rgwspublic2afmmethodresponse { get; set; }
    }

    public class AadeMethodResponse
    {
        public AadeResult result { get; set; }
    }

    public class AadeResult
    {
        public AadeResultType rg_ws_public2_result_rttype { get; set; }
    }

    public class AadeResultType
    {
        public AadeBasicRecord basic_rec { get; set; }
    }

    public class AadeBasicRecord
    {
        public string onomasia { get; set; }
        public string commer_title { get; set; }
        public string postal_address { get; set; }
        public string postal_address_no { get; set; }
        public string postal_area_description { get; set; }
        public string postal_zip_code { get; set; }
    }
}
