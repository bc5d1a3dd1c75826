#!/bin/bash
# 准备本机：装上缺少的 Debian 包，做示例实验，在 127.0.0.1 上启动实验服务器（HTTP 8066）、FTP（21）和 MariaDB（3306）
set -e
cd "$(dirname "$0")/.."
missing=$(for p in mono-complete p7zip-full mariadb-server python3-pyftpdlib xvfb gcc; do dpkg -s $p >/dev/null 2>&1 || echo $p; done)
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

# 服务器上的示例实验：8066/<zip name>.zip 里是 <zip name>/<zip name>.exe
mkdir -p stubs/server/www/8066
for name in ZALLAFEN01 ZALLAFEN02; do
    mkdir -p stubs/server/pkg/$name
    gcc -o stubs/server/pkg/$name/$name.exe stubs/server/experiment.c
    rm -f stubs/server/www/8066/$name.zip
    (cd stubs/server/pkg && 7z a -tzip ../www/8066/$name.zip $name >/dev/null)
done

listening() { (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null; }
if ! listening 8066; then
    nohup /usr/bin/python3 -m http.server 8066 --bind 127.0.0.1 --directory stubs/server/www >/tmp/http.log 2>&1 &
fi
if ! listening 21; then
    nohup /usr/bin/python3 stubs/server/ftp.py >/tmp/ftp.log 2>&1 &
fi
listening 3306 || service mariadb start >/dev/null 2>&1
for port in 8066 21 3306; do
    for i in $(seq 30); do listening $port && break; sleep 1; done
done
mariadb -u root < src/MyTextSQL.sql
