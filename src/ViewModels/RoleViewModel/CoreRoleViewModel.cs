namespace Application.ViewModels.RoleViewModel
{
    public class CoreRoleViewModel
    {
    }
}
