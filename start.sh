#!/usr/bin/env bash
# Builds and starts the program with the miner stand-in (stubs/miners.py, stubs/miners.json).
# Run as root: the stand-in listens on ports 80 and 443, and the warranty host is mapped to it.
set -euo pipefail
cd "$(dirname "$0")"
grep -q "shop-repair.bitmain.com.cn" /etc/hosts || echo "127.0.0.1 shop-repair.bitmain.com.cn" >> /etc/hosts
mkdir -p /etc/chromium.d
echo 'export CHROMIUM_FLAGS="$CHROMIUM_FLAGS --no-sandbox"' > /etc/chromium.d/no-sandbox
dotnet build src > /dev/null
python3 stubs/miners.py stubs/miners.json &
stand_in=$!
trap 'kill $stand_in 2>/dev/null || true' EXIT
export MONO_IOMAP=all
export SE_MANAGER_PATH="${NUGET_PACKAGES:-$HOME/.nuget/packages}/selenium.webdriver/4.35.0/runtimes/linux/native/selenium-manager"
if [ -n "${DISPLAY:-}" ]; then
  mono src/bin/Debug/net48/quaveDor.exe
else
  xvfb-run -a -s "-screen 0 1600x1000x24" mono src/bin/Debug/net48/quaveDor.exe
fi
