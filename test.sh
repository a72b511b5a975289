#!/usr/bin/env bash
# Builds everything and runs all tests; ends with one line "N passed, N failed".
# net48 test assemblies run under Mono with xunit.runner.console; net10.0 ones with dotnet test.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ] && [ -z "${TEST_SH_XVFB:-}" ] && command -v xvfb-run >/dev/null; then
  export TEST_SH_XVFB=1
  exec xvfb-run -a -s "-screen 0 1280x1024x24" "$0" "$@"
fi
out=$(mktemp -d)
if ! dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly >"$out/build.log" 2>&1; then
  cat "$out/build.log"; echo "build failed"; echo "0 passed, 1 failed"; exit 1
fi
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe 2>/dev/null | head -1)
passed=0; failed=0
for proj in $(grep -o 'tests[\\/][^"]*\.csproj' Enterprise.sln | tr '\\' /); do
  name=$(basename "$proj" .csproj)
  tfm=$(sed -n 's:.*<TargetFramework>\(.*\)</TargetFramework>.*:\1:p' "$proj")
  xml="$out/$name.xml"
  if [ "$tfm" = net48 ]; then
    dll=$(dirname "$proj")/bin/Debug/net48/$name.dll
    mono "$runner" "$dll" -noshadow -parallel none -xml "$xml"
  else
    dotnet test "$proj" --no-build -nologo --logger "trx;LogFileName=$xml" >"$out/$name.log" 2>&1
    tail -n 3 "$out/$name.log"
  fi
  if [ -f "$xml" ]; then
    p=$(python3 - "$xml" <<'PY'
import sys, xml.etree.ElementTree as E
r = E.parse(sys.argv[1]).getroot()
if r.tag == 'assemblies':
    a = r.findall('assembly'); print(sum(int(x.get('passed', 0)) for x in a), sum(int(x.get('failed', 0)) + int(x.get('errors', 0)) for x in a))
else:
    c = [e for e in r.iter() if e.tag.endswith('Counters')][0]; print(c.get('passed', 0), int(c.get('failed', 0)) + int(c.get('error', 0)))
PY
)
    passed=$((passed + ${p% *})); failed=$((failed + ${p#* }))
  else
    echo "$name: no results"; failed=$((failed + 1))
  fi
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
