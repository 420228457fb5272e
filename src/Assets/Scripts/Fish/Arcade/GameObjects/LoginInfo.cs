/*
 * Read-only pair of login id and password, each held exactly as passed to the constructor and
 * returned by its getter.
 */
using UnityEngine;

namespace MinoDex.Fish
{
    public class LoginInfo
    {
        private string _loginId;
        public string loginId { get { return _loginId; } }
        private string _loginPassword;
        public string loginPassword { get { return _loginPassword; } }


        public LoginInfo(string _loginId, string _loginPassword)
        {
            this._loginId = _loginId;
            this._loginPassword = _loginPassword;
        }
    }
}
