#!/bin/sh
# Stand-in for the registry part of the Windows installer of Quotes. Windows always has
# HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Run, and the installer wrote Install_Dir under
# HKLM\SOFTWARE\AltaLia\Quotes; a fresh Mono registry has neither. This creates the Run key and
# writes Install_Dir as the folder of the built Quotes.exe (or the folder given as $1), in the
# registry that MONO_REGISTRY_PATH points at (Mono's default: /etc/mono/registry).
set -e
dir=$(cd "${1:-$(dirname "$0")/../Quotes/bin/Release/net48}" && pwd)
software="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software"
mkdir -p "$software/microsoft/windows/currentversion/run" "$software/altalia/quotes"
printf '<values>\n<value name="Install_Dir"\ntype="string">%s</value>\n</values>\n' "$dir" \
    > "$software/altalia/quotes/values.xml"
