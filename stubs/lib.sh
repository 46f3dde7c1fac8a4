# Shared helpers of the stand-ins' start scripts (sourced).
STUBS=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
export WINROOT=${WINROOT:-/tmp/winroot}
RUN=${RUN:-/tmp/stubs-run}
mkdir -p "$RUN"

# need_packages PKG...: installs the Debian packages that are missing.
need_packages() {
    local missing=()
    for p in "$@"; do dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p"); done
    [ ${#missing[@]} -eq 0 ] && return 0
    [ -f "$RUN/apt-updated" ] || { apt-get update -qq && touch "$RUN/apt-updated"; }
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
}

# add_host NAME...: the code's host names resolve to this machine.
add_host() {
    for h in "$@"; do grep -qE "^127\.0\.0\.1\s+$h\$" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts; done
}

# start_once NAME CMD...: starts CMD in the background unless NAME already runs; its output goes to $RUN/NAME.log.
start_once() {
    local name=$1; shift
    local pid
    pid=$(cat "$RUN/$name.pid" 2>/dev/null || true)
    if [ -n "$pid" ] && kill -0 "$pid" 2>/dev/null && ! grep -q '^State:.*Z' "/proc/$pid/status" 2>/dev/null; then return 0; fi
    nohup "$@" > "$RUN/$name.log" 2>&1 3>&- 4>&- 5>&- 6>&- 7>&- 8>&- 9>&- &  # no inherited lock or pipe
    echo $! > "$RUN/$name.pid"
}
