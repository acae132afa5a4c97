/*
 * Login page arguments: the page and arguments to go on to afterwards, plus email and password
 * values.
 */
namespace DortaVan.Models.NavigationArgs
{
    public class LoginPageNavigationArgs
    {
        public PageType NextPage { get; set; }
        public object NextPageArguments { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
