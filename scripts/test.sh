#!/bin/bash
# 测试命令：装上缺少的 Debian 包，启动本机的服务器，构建并运行全部测试
set -e
cd "$(dirname "$0")/.."
scripts/prepare.sh
dotnet test tests
