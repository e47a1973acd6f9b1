/*
 * Carries only an email address, the single field it defines.
 */
namespace Evvovex.Data
{
    public class UserCreate
    {
        public string email { get; set; }
    }
}
