#!/bin/bash
# 启动命令：准备本机和服务器，构建并启动启动器；参数选场景：web（默认）、local、sql、ping、tt
set -e
cd "$(dirname "$0")/.."
scripts/prepare.sh
dotnet build start -nologo -v q >/tmp/start-build.log || { cat /tmp/start-build.log; exit 1; }
exec mono start/bin/Debug/net48/Start.exe "$@"
