#!/usr/bin/env bash
# ./program.sh test              installs what this machine lacks, builds, and runs the tests
# ./program.sh run <image> [level]  starts the program on a .pgm, .bmp, .ppm or .raw image
# The program keeps pointers in 4 bytes, so it is an x86 build that runs under a 32-bit Mono.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
mono32=/opt/mono32
packages="mono-devel libc6:i386 zlib1g:i386 libgssapi-krb5-2:i386 xvfb libglut3.12:i386 libglu1-mesa:i386 libgl1:i386 libgl1-mesa-dri:i386"

install() {
    if ! dpkg -s $packages >/dev/null 2>&1; then
        dpkg --add-architecture i386
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $packages >/dev/null
    fi
    if [ ! -x $mono32/usr/bin/mono-sgen ]; then
        # apt cannot install the 32-bit runtime beside the 64-bit Mono: unpack it on its own.
        debs=$(mktemp -d)
        chmod 777 "$debs"
        (cd "$debs" && apt-get download mono-runtime-sgen:i386 mono-runtime-common:i386 >/dev/null)
        for deb in "$debs"/*.deb; do dpkg -x "$deb" $mono32; done
        ln -sfn /usr/lib/mono $mono32/usr/lib/mono
    fi
}

build() {
    out=$(dotnet build "$here/$1" -nologo -v q 2>&1) || { echo "$out"; exit 1; }
}

mono() {
    MONO_CONFIG=$mono32/etc/mono/config $mono32/usr/bin/mono-sgen "$@"
}

case "${1:-}" in
test)
    install
    build tests/Program.Tests.csproj
    if [ -z "${DISPLAY:-}" ]; then
        Xvfb :97 -screen 0 640x480x24 >/dev/null 2>&1 &
        trap "kill $!" EXIT
        export DISPLAY=:97
        sleep 1
    fi
    runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)
    cd "$here/tests/bin/Debug/net48"
    mono "$runner" Program.Tests.dll -noshadow | tee /tmp/program-tests.log
    awk '/Total:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $7 " failed" }' /tmp/program-tests.log
    ;;
run)
    shift
    [ -x $mono32/usr/bin/mono-sgen ] || install
    build src/Program.csproj
    mono "$here/src/bin/Debug/net48/Program.exe" "$@"
    ;;
*)
    sed -n '2,3p' "$0"
    exit 1
    ;;
esac
