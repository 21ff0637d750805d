namespace Application.ViewModels.ServiceViewModel
{
    public class ServiceViewModel
    {
    }
}
