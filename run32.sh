#!/usr/bin/env bash
# Builds with this machine's dotnet and runs under Debian's 32-bit Mono with Xvfb, as the module
# must run (it keeps pointers in 32-bit ints). The Debian root is made once in .root32 by
# debootstrap (i386, or armhf on Arm), with the suite and mirror of this machine's apt sources.
#   ./run32.sh test                  builds and runs the tests
#   ./run32.sh example LAYOUT.xml    builds and runs the example host on a gauge layout file
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root="$here/.root32"
case "$(uname -m)" in aarch64|arm*) arch=armhf ;; *) arch=i386 ;; esac

if [ ! -x "$root/usr/bin/xvfb-run" ]; then
  command -v debootstrap >/dev/null || { apt-get update -qq && apt-get install -y -qq debootstrap >/dev/null; }
  srcs=$(cat /etc/apt/sources.list /etc/apt/sources.list.d/*.list /etc/apt/sources.list.d/*.sources 2>/dev/null || true)
  mirror=$(printf '%s\n' "$srcs" | awk '/^URIs:/ {print $2; exit} /^deb / {for (i = 2; i <= NF; i++) if ($i ~ /:\/\//) {print $i; exit}}')
  suite=$(printf '%s\n' "$srcs" | awk '/^Suites:/ {print $2; exit} /^deb / {for (i = 2; i <= NF; i++) if ($i ~ /:\/\//) {print $(i + 1); exit}}')
  rm -rf "$root"
  debootstrap --arch="$arch" --variant=minbase \
    --include=mono-devel,libmono-system-windows-forms4.0-cil,libgdiplus,xvfb,xauth,fonts-dejavu-core \
    "$suite" "$root" "$mirror"
fi

rm -rf "$root/app"; mkdir -p "$root/app"
case "${1:-}" in
  test)
    dotnet build "$here/tests/Tests.csproj"
    cp -r "$here/tests/bin/Debug/net48/." "$root/app/"
    set -- xunit.console.exe Tests.dll ;;
  example)
    dotnet build "$here/example/Example.csproj"
    cp -r "$here/example/bin/Debug/net48/." "$root/app/"
    cp "$2" "$root/app/"
    set -- Example.exe "$(basename "$2")" ;;
  *) echo "usage: $0 test | example LAYOUT.xml" >&2; exit 2 ;;
esac

mountpoint -q "$root/proc" || { mount -t proc proc "$root/proc"; trap 'umount "$root/proc"' EXIT; }
chroot "$root" /usr/bin/env HOME=/root sh -c 'cd /app && exec xvfb-run -a mono "$@"' mono "$@"
