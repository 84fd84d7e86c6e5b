#!/usr/bin/env bash
# Builds all three parts and the tests, then runs the tests on Xvfb with a window manager
# (minimising needs one), against a throw-away per-user and machine registry (HOME and
# MONO_REGISTRY_PATH) that the installer's stand-in sets up.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build Quotes.sln -c Release
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
HOME=$(mktemp -d)
MONO_REGISTRY_PATH=$(mktemp -d)
export HOME MONO_REGISTRY_PATH
sh stubs/install-quotes-registry.sh
xvfb-run -a -s "-screen 0 1280x1024x24" sh -c 'openbox & sleep 1; mono "$0" tests/bin/Release/net48/Tests.dll -noappdomain "$@"' "$runner" "$@"
