#!/bin/bash
# The test command: installs and starts what the tests need on this machine, builds src/ and
# tests/ and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."

export DB_HOST=127.0.0.1 DB_USER=belte DB_PASSWORD=belte-test
export NLOG_DB_HOST=127.0.0.1 NLOG_DB_PASSWORD=nlog-test
export SSH_HOST=127.0.0.1 SSH_PASSWORD=webuser-test

if ! command -v mariadbd >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
    service mariadb start
fi
mariadb -e "DROP DATABASE IF EXISTS lg; DROP DATABASE IF EXISTS nlog"
mariadb < src/schema.sql
mariadb -e "CREATE USER IF NOT EXISTS '$DB_USER'@'%' IDENTIFIED BY '$DB_PASSWORD';
    GRANT ALL ON lg.* TO '$DB_USER'@'%';
    GRANT SELECT ON nlog.* TO '$DB_USER'@'%';
    CREATE USER IF NOT EXISTS 'nLogUser'@'%' IDENTIFIED BY '$NLOG_DB_PASSWORD';
    GRANT INSERT, SELECT ON nlog.* TO 'nLogUser'@'%'"

if ! command -v sshd >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssh-server >/dev/null
fi
id webuser >/dev/null 2>&1 || useradd -m webuser
echo "webuser:$SSH_PASSWORD" | chpasswd
install -d -o webuser /var/www/html/webshop.example/live/images/index/
if ! pgrep -x sshd >/dev/null; then
    mkdir -p /run/sshd
    ssh-keygen -A
    /usr/sbin/sshd -o ListenAddress=127.0.0.1
fi
export SSH_HOST_KEY=$(ssh-keygen -lf /etc/ssh/ssh_host_ed25519_key.pub | cut -d' ' -f2)

dotnet test tests
