#!/usr/bin/env bash
# Installs what is missing (Mono with Windows Forms, libgdiplus, Xvfb), builds, and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libmono-system-xml-linq4.0-cil libgdiplus xvfb xauth"
missing=$(for p in $packages; do [ "$(dpkg-query -W -f='${Status}' "$p" 2>/dev/null)" = "install ok installed" ] || echo "$p"; done)
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi

dotnet build tests -c Release --nologo -v q
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
tests=tests/bin/Release/net48/WC_FileRecovery.Tests.dll

# As the start command sets them; the developer log test alone runs as a user named morgan.
export MONO_IOMAP=all homedrive= homepath="$HOME"
xvfb-run -a mono "$runner" "$tests" -noshadow -notrait User=morgan
USER=amorgan xvfb-run -a mono "$runner" "$tests" -noshadow -trait User=morgan
