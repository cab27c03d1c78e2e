#!/usr/bin/env bash
# Installs what the build and the tests need on a new machine (Debian 12): the .NET SDK's
# net48 build needs Mono's class libraries (mono-devel), the code needs a 32-bit runtime
# (Debian's i386 mono-sgen, unpacked into .rt/ of this checkout), and the native stand-ins
# need a 32-bit C compiler. Safe to run twice.
set -euo pipefail
cd "$(dirname "$0")"
case "$(dpkg --print-architecture)" in
  arm64) arch=armhf; cc=gcc-arm-linux-gnueabihf ;;
  *) arch=i386; cc=gcc-multilib ;;
esac
if [ ! -x .rt/usr/bin/mono-sgen ] || ! command -v mono >/dev/null || ! dpkg -s "$cc" "libc6:$arch" >/dev/null 2>&1; then
  dpkg --add-architecture "$arch"
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends \
    mono-devel "libc6:$arch" "zlib1g:$arch" "libgssapi-krb5-2:$arch" "$cc"
  rm -rf .rt && mkdir -p .rt/debs
  (cd .rt/debs && apt-get download "mono-runtime-sgen:$arch" "mono-runtime-common:$arch")
  for d in .rt/debs/*.deb; do dpkg -x "$d" .rt; done
  rm -rf .rt/debs
  ln -sfn /usr/lib/mono .rt/usr/lib/mono
fi
