#!/usr/bin/env bash
# Builds and starts the program with the miner stand-in (stubs/miners.py, stubs/miners.json).
# Run as root: the stand-in listens on ports 80 and 443, and the warranty host is mapped to it.
set -euo pipefail
cd "$(dirname "$0")"
grep -q "shop-repair.bitmain.com.cn" /etc/hosts || echo "127.0.0.1 shop-repair.bitmain.com.cn" >> /etc/hosts
mkdir -p /etc/chromium.d
echo 'export CHROMIUM_FLAGS="$CHROMIUM_FLAGS --no-sandbox"' > /etc/chromium.d/no-sandbox
dotnet build src > /dev/null
log=$(mktemp)
python3 stubs/miners.py stubs/miners.json > "$log" 2>&1 &
stand_in=$!
trap 'kill $stand_in 2>/dev/null || true' EXIT
for _ in $(seq 100); do grep -q ready "$log" && break; kill -0 $stand_in 2>/dev/null || { cat "$log"; exit 1; }; sleep 0.1; done
# Mono trusts the stand-in's certificate as a real service's is trusted: its store, by
# subject hash (the file of the last run is replaced).
cert=$(sed -n 's/^ready //p' "$log")
mkdir -p ~/.config/.mono/new-certs/Trust
cp "$cert" ~/.config/.mono/new-certs/Trust/"$(openssl x509 -in "$cert" -noout -subject_hash)".0
export MONO_IOMAP=all
export SE_MANAGER_PATH="${NUGET_PACKAGES:-$HOME/.nuget/packages}/selenium.webdriver/4.35.0/runtimes/linux/native/selenium-manager"
if [ -n "${DISPLAY:-}" ]; then
  mono src/bin/Debug/net48/quaveDor.exe
else
  xvfb-run -a -s "-screen 0 1600x1000x24" mono src/bin/Debug/net48/quaveDor.exe
fi
