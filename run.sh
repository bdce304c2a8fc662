#!/usr/bin/env bash
# Builds the site if needed, starts the stand-ins of stubs/ (SQL Server, WeChat), Mono's FastCGI server with the site
# and nginx, prints the URLs, and stops them all on Ctrl-C. SELRADEX_RUN names the folder for data and logs (default .run).
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
run=${SELRADEX_RUN:-$root/.run}
mkdir -p "$run/logs"
cd "$root"

if [ ! -f src/bin/SelraDex.Web.dll ] || [ -n "$(find SelraDex.* src stubs \( -name '*.cs' -o -name '*.csproj' \) -not -path '*/obj/*' -newer src/bin/SelraDex.Web.dll -print -quit)" ]; then
    dotnet build SelraDex.sln -v q -nologo
fi

trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT INT TERM

wait_port() {
    for _ in $(seq 1 120); do
        (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0
        sleep 0.5
    done
    echo "port $1 did not open; see $run/logs" >&2
    exit 1
}

dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll --port 1433 --data "$run/sql" --root "$root" > "$run/logs/sqlserver.log" 2>&1 &
wait_port 1433

dotnet stubs/WeiXin/bin/Debug/net10.0/WeiXin.dll --port 8081 --data "$run/weixin" --config "$root/src/web.config" > "$run/logs/weixin.log" 2>&1 &
wait_port 8081

mkdir -p "$run/tmp"
TMPDIR="$run/tmp" fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 \
    /logfile="$run/logs/fastcgi.log" /printlog=false > "$run/logs/fastcgi.out" 2>&1 &
wait_port 9000

sed -e "s#@RUN@#$run#g" -e "s#@ROOT@#$root#g" stubs/web/nginx.conf > "$run/nginx.conf"
nginx -c "$run/nginx.conf" -p "$run" > "$run/logs/nginx.out" 2>&1 &
wait_port 8080

cat <<MSG
SelraDex runs on http://127.0.0.1:8080
  patient pages (open with a WeChat user agent, e.g. "Mozilla/5.0 (Linux; Android 14) MicroMessenger/8.0.50"):
    http://127.0.0.1:8080/sytaren/grzx/Register.aspx?wid=3&openid=<openid>   (a sample patient's name and phone, see README)
    http://127.0.0.1:8080/sytaren/chaxun/SelTJBG.aspx?wid=3&openid=<openid>
  back office: http://127.0.0.1:8080/admin/login.aspx (admin / admin123)
Ctrl-C stops everything.
MSG
wait
