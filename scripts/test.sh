#!/bin/bash
# 测试命令：装上缺少的 Debian 包，启动本机的服务器和给文件夹对话框用的 Xvfb，构建并运行全部测试
set -e
cd "$(dirname "$0")/.."
scripts/prepare.sh
[ -e /tmp/.X11-unix/X99 ] || (Xvfb :99 -nolisten tcp >/tmp/xvfb.log 2>&1 &)
for i in $(seq 20); do [ -e /tmp/.X11-unix/X99 ] && break; sleep 0.5; done
DISPLAY=:99 dotnet test tests
