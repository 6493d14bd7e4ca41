/*
 * Builds password-based SSH connection data from the SSH_HOST, SSH_USER and SSH_PASSWORD
 * environment variables, falling back to fixed values for each one that is unset.
 */
using Renci.SshNet;
using System;

namespace BelteLor
{
    class SshParent
    {
        protected readonly Renci.SshNet.ConnectionInfo connectionInfo;
        /// <summary>
        /// Ends in "/" so that subfolder names can be appended directly.
        /// </summary>
        protected const string Basedir = "/var/www/html/webshop.example/live/";
        private readonly string _host;
        private readonly string _user;
        private readonly string _passwd;
        public SshParent()
        {
            _host = Environment.GetEnvironmentVariable("SSH_HOST") ?? "10.0.0.2";
            _user = Environment.GetEnvironmentVariable("SSH_USER") ?? @"webuser";
            _passwd = Environment.GetEnvironmentVariable("SSH_PASSWORD") ?? @"<SSH_PASSWORD>";
            connectionInfo = new ConnectionInfo(_host, _user, new PasswordAuthenticationMethod(_user, _passwd));
        }
    }


}
