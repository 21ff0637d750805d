/*
 * Collects optional filters for looking up organizations: numeric ids with exclusions, string ids,
 * a name, registration numbers, a user role, and enum filters for status, party type and
 * registration form. Each string setter passes the incoming value through an extension method
 * before storing it. Name and UserRole use a different extension from the identifier fields. The
 * constructor sets wide defaults: ALL for Status and RegistrationForm, NONE for PartyType,
 * includes switched off and every collection empty rather than null.
 */
using CosmoONE.Common.Utilities.Enums;
using CosmoONE.Common.Utilities.Extensions;
using Enums = CosmoONE.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.OrganizationViewModel;

public class OrganizationCriteriaViewModel
{
    private string _orgId;
    private IEnumerable<string> _orgIds;
    private string _mpId;
    private IEnumerable<string> _mpIds;
    private string _name;
    private string _registrationNumber;
    private IEnumerable<string> _registrationNumbers;
    private string _userrole;

    public int? Id { get; set; }
    public IEnumerable<int> Ids { get; set; }

    public int? ExcludedId { get; set; }
    public IEnumerable<int> ExcludedIds { get; set; }

    public string OrgId
    {
        get { return _orgId; }
        set
        {
            _orgId = value.TrimRegexLineBreaksWhiteSpaces();
        }
    }

    /// <summary>
    /// Unlike RegistrationNumbers, items assigned here are stored as given, with no per-item
    /// processing.
    /// </summary>
    public IEnumerable<string> OrgIds
    {
        get { return _orgIds; }
        set { _orgIds = value; }
    }

    public string MpId
    {
        get { return _mpId; }
        set
        {
            _mpId = value.TrimRegexLineBreaksWhiteSpaces();
        }
    }

    public IEnumerable<string> MpIds
    {
        get { return _mpIds; }
        set { _mpIds = value; }
    }

    public string Name
    {
        get { return _name; }
        set
        {
            _name = value.TrimStartEndLineBreaksWhiteSpaces();
        }
    }

    public string RegistrationNumber
    {
        get { return _registrationNumber; }
        set
        {
            _registrationNumber = value.TrimRegexLineBreaksWhiteSpaces();
        }
    }

    public IEnumerable<string> RegistrationNumbers
    {
        get { return _registrationNumbers; }
        set
        {
            // Select is deferred, so the extension runs each time the stored sequence is
            // enumerated rather than once here. Assigning null makes Select throw
            // ArgumentNullException.
            _registrationNumbers = value.Select(regnumber => regnumber.TrimRegexLineBreaksWhiteSpaces());
        }
    }



    public string UserRole
    {
        get { return _userrole; }
        set
        {
            _userrole = value.TrimStartEndLineBreaksWhiteSpaces();
        }
    }

    public Enums.Status Status { get; set; }
    public Enums.PartyType PartyType { get; set; }
    public Enums.RegistrationForm RegistrationForm { get; set; }

    public bool EnabledIncludes { get; set; }


   

    public OrganizationCriteriaViewModel()
    {
        EnabledIncludes = false;
        PartyType = Enums.PartyType.NONE;
        Status = Enums.Status.ALL;
        RegistrationForm = Enums.RegistrationForm.ALL;

        Ids = new List<int>();
        OrgIds = new List<string>();
        MpIds = new List<string>();
        ExcludedIds = new List<int>();
        // This goes through the setter, so the stored value is a lazy projection over this empty
        // list, not the list itself.
        RegistrationNumbers = new List<string>();

    }


}
