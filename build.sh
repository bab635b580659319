#!/usr/bin/env bash
# ./build.sh        builds every project
# ./build.sh test   builds, then runs every test project under mono (in Xvfb)
# ./build.sh run    builds, then starts the program (needs an X display; see README)
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Flux.sln -v q -nologo
case "${1:-}" in
test)
	runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
	status=0
	for dll in tests/*/bin/Debug/net48/*Tests.dll; do
		MONO_IOMAP=all xvfb-run -a mono "$runner" "$dll" -noshadow -noappdomain || status=1
	done
	exit $status ;;
run)
	MONO_IOMAP=all exec mono TemporalFlux/bin/Debug/net48/TemporalFlux.exe ;;
esac
