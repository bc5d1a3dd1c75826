#!/bin/bash
# 测试命令：装上缺少的 Debian 包，启动本机的服务器和给文件夹对话框用的 Xvfb，构建并运行全部测试
set -e
cd "$(dirname "$0")/.."
scripts/prepare.sh
# Xvfb 自己挑一个空闲的显示号，准备好后写进 /tmp/xvfb.display；残留的套接字文件不算数
Xvfb -displayfd 3 -nolisten tcp 3>/tmp/xvfb.display >/tmp/xvfb.log 2>&1 &
xvfb=$!
trap 'kill $xvfb 2>/dev/null' EXIT
for i in $(seq 40); do [ -s /tmp/xvfb.display ] && break; sleep 0.5; done
[ -s /tmp/xvfb.display ] || { cat /tmp/xvfb.log; exit 1; }
DISPLAY=:$(cat /tmp/xvfb.display) dotnet test tests
