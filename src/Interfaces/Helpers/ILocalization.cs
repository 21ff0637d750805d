namespace Application.Interfaces.Helpers
{
    public interface ILocalization
    {
        public void Test();
    }
}
