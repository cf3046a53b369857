#!/usr/bin/env bash
# Builds the library, its tests and the example, then runs all tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/org.torletix.controls.Tests/org.torletix.controls.Tests.csproj -nologo -v q
dotnet build example/Example.csproj -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/org.torletix.controls.Tests/bin/Debug/net48
timeout 1200 xvfb-run -a mono "$runner" org.torletix.controls.Tests.dll -noappdomain
