#!/usr/bin/env bash
# Builds the native stand-ins (32-bit) into build/, then the library, its tests and its example.
#   ./build.sh           build
#   ./build.sh test      build, then run the tests under the 32-bit runtime
#   ./build.sh example   build, then run the example under the 32-bit runtime
set -euo pipefail
cd "$(dirname "$0")"
if [ "$(dpkg --print-architecture)" = arm64 ]; then cc=(arm-linux-gnueabihf-gcc); else cc=(gcc -m32); fi
mkdir -p build
"${cc[@]}" -shared -fPIC -O2 -o build/libdevice.so stubs/device/device.c
"${cc[@]}" -shared -fPIC -O2 -o build/libwin32.so stubs/win32/win32.c -lpthread
dotnet build tests -c Release -nologo -v q
dotnet build example -c Release -nologo -v q
mono=(env MONO_CFG_DIR="$PWD/.rt/etc" "$PWD/.rt/usr/bin/mono-sgen")
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
# The tests run in the runner's own domain: a log thread blocked in a native wait would keep a
# test domain from unloading (the win32 stand-in ends such waits only when the runtime exits).
case "${1:-}" in
  test) "${mono[@]}" "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
          tests/bin/Release/net48/ConnectAL.Tests.dll -noshadow -noappdomain ;;
  example) "${mono[@]}" example/bin/Release/net48/ConnectAL.Example.exe ;;
esac
