/*
 * Carries a login id and password pair. The constructor stores both, and the properties only
 * return them, so they cannot be changed later.
 */
namespace MinoDex.Fish9
{
    public class LoginInfo
    {
        string _loginId;
        string _loginPassword;

        public LoginInfo(string _loginId, string _loginPassword)
        {
            this._loginId = _loginId;
            this._loginPassword = _loginPassword;
        }

        public string loginId
        {
            get
            {
                return _loginId;
            }
        }

        public string loginPassword
        {
            get
            {
                return _loginPassword;
            }
        }
    }
}
