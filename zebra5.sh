#!/bin/bash
# Zebra5 on this machine: "./zebra5.sh test" installs what is needed, builds and runs the tests;
# "./zebra5.sh start" builds, prepares PostgreSQL and the PDF printer, and starts the program.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
OUT=$ROOT/src/bin/Debug/net48
PGBIN=/usr/lib/postgresql/15/bin

install() {
	local need=""
	for p in mono-complete xvfb xauth postgresql cups printer-driver-cups-pdf fonts-noto-cjk fonts-ipafont-gothic imagemagick; do
		dpkg -s $p >/dev/null 2>&1 || need="$need $p"
	done
	if [ -n "$need" ]; then
		apt-get update -q
		DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
	fi
}

build() {
	dotnet build "$ROOT/${1:-src/Zebra5.csproj}" -nologo -v q
}

# A PostgreSQL cluster on 127.0.0.1:5432 (EUC_JP, C locale, password auth, admin postgres/VerySecret)
# in the folder $1; made on first use.
postgres_start() {
	local data=$1
	if ! [ -f "$data/PG_VERSION" ]; then
		mkdir -p "$data"
		chown postgres: "$data"
		echo VerySecret > /tmp/zebra5-pw
		chown postgres: /tmp/zebra5-pw
		su postgres -c "$PGBIN/initdb -D '$data' -E EUC_JP --locale=C -U postgres --pwfile=/tmp/zebra5-pw -A scram-sha-256" >/dev/null
		rm -f /tmp/zebra5-pw
	fi
	su postgres -c "$PGBIN/pg_ctl -D '$data' -o \"-h 127.0.0.1 -p 5432 -k /tmp\" -l '$data/log' -w start" >/dev/null
}

postgres_stop() {
	for data in $(ps -C postgres -o args= | sed -n 's/.* -D \([^ ]*\).*/\1/p' | sort -u); do
		su postgres -c "$PGBIN/pg_ctl -D '$data' -m fast -w stop" >/dev/null || true
	done
}

# CUPS with the CUPS-PDF printer "PDF" as default (printed pages land in /root/PDF or ~/PDF).
printer_start() {
	pgrep -x cupsd >/dev/null || cupsd
	for i in $(seq 20); do lpstat -r >/dev/null 2>&1 && break; sleep 0.5; done
	lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E
	lpadmin -d PDF
}

# stand-ins for Windows programs (stubs/): cmd.exe on the PATH; the folder where libpq and the
# pg_dump.exe stand-in find the password file that Zebra5 writes before a backup
export PATH="$ROOT/stubs/cmd:$PATH"
mkdir -p "${XDG_CONFIG_HOME:-$HOME/.config}/postgresql"

case "$1" in
test)
	install
	build tests/Zebra5.Tests/Zebra5.Tests.csproj
	postgres_stop
	data=$(mktemp -d /tmp/zebra5-test-pg.XXXXXX)
	postgres_start "$data"
	printer_start
	export LANG=ja_JP.UTF-8 MONO_IOMAP=all
	cd tests/Zebra5.Tests/bin/Debug/net48
	rm -f Zebra5.ini
	set +e
	xvfb-run -a -s "-screen 0 1280x1024x24" mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe Zebra5.Tests.exe -parallel none -noshadow | tee /tmp/zebra5-test.log
	rc=${PIPESTATUS[0]}
	# the closing line: N passed, N failed, N skipped
	sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/zebra5-test.log |
		while read t e f s; do echo "$((t - e - f - s)) passed, $((e + f)) failed, $s skipped"; done
	cd "$ROOT"
	postgres_stop
	rm -rf "$data"
	exit $rc
	;;
start)
	install
	build
	postgres_stop
	postgres_start /var/lib/postgresql/zebra5
	printer_start
	cat <<MSG
On the first start Zebra5 shows its setup dialog (初期設定). Type:
  データベースがあるコンピュータのＩＰアドレス   127.0.0.1
  データベース管理者のユーザＩＤ               postgres
  データベース管理者のパスワード               VerySecret
  データベース管理者のデータベース             postgres
  PostgreSQL Windows 版 ... のフォルダ            $ROOT/stubs/postgresql
then press ＯＫ.
MSG
	export LANG=ja_JP.UTF-8 MONO_IOMAP=all
	cd "$OUT"
	if [ -n "$DISPLAY" ]; then
		mono Zebra5.exe
	else
		xvfb-run -a -s "-screen 0 1280x1024x24" mono Zebra5.exe
	fi
	;;
*)
	echo "usage: $0 test|start" >&2
	exit 2
	;;
esac
