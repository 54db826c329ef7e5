#!/usr/bin/env python3
# Stand-in for the miners (AntMiner, GoldShell and WhatMiner devices) and for the
# warranty service. It is used for tests and tries; it is not a real device.
#
# Run: python3 stubs/miners.py [DATAFILE]   (default: miners.json beside this file)
# HTTP on 0.0.0.0:80, HTTPS on 0.0.0.0:443 (a self-signed certificate for the warranty
# service's host name, made at start; "ready PATH" names its file).
# The miner is chosen by the address dialled (127.0.0.2 and up); 127.0.0.1 is the
# warranty service. State lives in memory only; GET /stub/state?ip=IP dumps a miner.
import copy, datetime, hashlib, html, json, os, re, secrets, shutil, signal, ssl, subprocess
import sys, tempfile, threading, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

LOCK = threading.Lock()
MINERS = {}     # ip -> state dict; keys starting with "_" are internal
WARRANTY = {}   # serial -> "YYYY-MM-DD"
WARRANTY_HOST = "shop-repair.bitmain.com.cn"   # its certificate is the one HTTPS serves
TMP = None      # temp dir: certificate, uploaded firmware
BIG = ("log", "summary", "monitorlog", "minerinfo")
SELECT_NAMES = {0: "强力", 1: "平衡", 2: "节能"}

DEFAULTS = {
    "antminer": {
        "minertype": "Antminer S19", "macaddr": "", "serinum": "",
        "system_filesystem_version": "", "system_kernel_version": "", "hostname": "Antminer",
        "nettype": "DHCP", "ipaddress": None, "netmask": "255.255.255.0", "gateway": "",
        "dnsservers": "", "pools": [], "work_mode": "0", "freq_level": "100",
        "hashrate_percent": False, "log": "", "summary": "", "rate_5s": 0, "rate_avg": 0,
        "rate_ideal": 0, "rate_unit": "GH/s", "fans": [0, 0, 0, 0], "chains": [],
        "blink": False, "pool_protect": None, "elapsed": 0, "upgrade": None},
    "goldshell": {
        "model": "KD-BOX", "firmware": "", "mcbversion": "", "hardware": "", "name": "",
        "select": 0, "ledcontrol": False, "algo_select": 1,
        "algos": [{"id": 1, "name": "blake2b(SC)"}, {"id": 2, "name": "blake2bsha3(HNS)"},
                  {"id": 3, "name": "autolykos2"}, {"id": 4, "name": "blake2s(KDA)"},
                  {"id": 5, "name": "eaglesong(CKB)"}],
        "pools": [], "devs": [], "status": None, "monitorlog": "", "minerinfo": "",
        "useDHCP": False, "DNS1": "", "Subnetmask": "", "Router": "", "elapsed": 0},
    "whatminer": {
        "model": "M20S", "firmware": "", "hostname": "WhatsMiner", "macaddr": "",
        "mhsav": "0", "fanspeedin": "0", "fanspeedout": "0", "boards": [], "pools": [],
        "codes": [], "proto": "static", "elapsed": 0},
}


def fmt_time(seconds):
    s = max(0, int(seconds))
    return "%dd %dh %dm %ds" % (s // 86400, s % 86400 // 3600, s % 3600 // 60, s % 60)


def running(m):
    return int(time.time() - m["_boot"])


def reboot(m):
    m["_boot"] = time.time()


def three_pools(pools):
    out = [{"url": str(p.get("url", "")), "user": str(p.get("user", "")),
            "pass": str(p.get("pass", ""))} for p in (pools or []) if isinstance(p, dict)][:3]
    return out + [{"url": "", "user": "", "pass": ""}] * (3 - len(out))


def load(path):
    with open(path, encoding="utf-8") as f:
        data = json.load(f)
    WARRANTY.update({str(k): str(v) for k, v in data.get("warranty", {}).items()})
    for item in data.get("miners", []):
        kind = item.get("kind")
        if kind not in DEFAULTS or not item.get("ip"):
            sys.exit("miners.py: bad miner entry %r" % (item,))
        m = copy.deepcopy(DEFAULTS[kind])
        m.update(copy.deepcopy(item))
        if kind != "goldshell":
            m["pools"] = three_pools(m["pools"])
        if kind == "antminer":
            m["ipaddress"] = m["ipaddress"] or m["ip"]
        m["_boot"] = time.time() - float(m["elapsed"])
        m["_tokens"] = set()
        MINERS[m["ip"]] = m


def as_bool(v):
    return v if isinstance(v, bool) else str(v).strip().lower() in ("1", "true", "yes", "on")


def json_body(body):
    try:
        v = json.loads(body.decode("utf-8", "replace") or "null")
    except ValueError:
        return None
    return v if isinstance(v, dict) else None


def form_body(body):
    q = parse_qs(body.decode("utf-8", "replace"), keep_blank_values=True)
    return {k: v[-1] for k, v in q.items()}


def multipart(ctype, body):
    """Parse multipart/form-data: name -> (filename or None, bytes). None if malformed."""
    mb = re.search(r'boundary="?([^";]+)"?', ctype or "")
    if not mb:
        return None
    delim = b"\r\n--" + mb.group(1).strip().encode("latin-1")
    fields = {}
    for part in (b"\r\n" + body).split(delim)[1:]:
        if part.startswith(b"--"):
            break
        head, sep, data = part.partition(b"\r\n\r\n")
        if not sep:
            continue
        disp = dict(re.findall(r';\s*(name|filename)="([^"]*)"', head.decode("utf-8", "replace")))
        if "name" in disp:
            fields[disp["name"]] = (disp.get("filename"), data)
    return fields


def text(v):
    return v[1].decode("utf-8", "replace") if isinstance(v, tuple) else str(v)


def warranty(query):
    serial = query.get("serialNumber", [""])[-1].strip()
    if serial not in WARRANTY:
        return 404, {"msg": "serial number not found"}
    end = WARRANTY[serial]
    try:
        days = (datetime.date.fromisoformat(end) - datetime.date.today()).days
    except ValueError:
        days = 0
    return 200, {"warranty": str(max(days, 0)), "warrantyEndDate": end}


def state(ip):
    m = MINERS.get(ip)
    if m is None:
        return None
    out = {k: v for k, v in m.items() if not k.startswith("_") and k not in BIG}
    out["elapsed"] = running(m)
    return 200, out


# ---------------------------------------------------------------- AntMiner (HTTP)
def update_page(m):
    return """<!DOCTYPE html>
<html><head><meta charset="utf-8"><title>%s</title></head><body>
<h3>%s &mdash; firmware: %s</h3>
<div id="updateLoading" style="display: none;">Upgrading, please wait...</div>
<input type="file" id="file">
<label><input type="checkbox" id="updateCheck" checked> Keep settings</label>
<button id="updateFile" type="button">Update</button>
<pre id="updateResult"></pre>
<script>
document.getElementById("updateFile").onclick = function () {
  var box = document.getElementById("updateLoading");
  var out = document.getElementById("updateResult");
  var file = document.getElementById("file").files[0];
  if (!file) { out.textContent = "Choose a firmware file first."; return; }
  var fd = new FormData();
  fd.append("firmware", file, file.name);
  fd.append("keep_settings", document.getElementById("updateCheck").checked ? "1" : "0");
  box.style.display = "block";
  // The page may be opened as http://user:pass@host/, so build the URL without them.
  var x = new XMLHttpRequest();
  x.open("POST", location.protocol + "//" + location.host + "/cgi-bin/upgrade.cgi");
  x.onloadend = function () {
    out.textContent = x.status + " " + x.responseText;
    box.style.display = "none";
  };
  x.send(fd);
};
</script>
</body></html>
""" % (html.escape(m["minertype"]), html.escape(m["minertype"]),
       html.escape(m["system_filesystem_version"]))


def antminer(m, method, path, query, headers, body):
    if path in ("/", "/index.html"):
        return 200, update_page(m), "text/html; charset=utf-8"
    if path == "/cgi-bin/get_system_info.cgi":
        keys = ("minertype", "nettype", "netmask", "gateway", "dnsservers", "macaddr",
                "ipaddress", "serinum", "system_filesystem_version", "system_kernel_version",
                "hostname")
        return 200, {k: m[k] for k in keys}
    if path == "/cgi-bin/get_miner_conf.cgi":
        conf = {"pools": m["pools"], "bitmain-work-mode": m["work_mode"],
                "freq-level": m["freq_level"]}
        if m.get("ex_hashrate") is not None:
            conf["bitmain-ex-hashrate"] = m["ex_hashrate"]
        if m["hashrate_percent"]:
            conf["bitmain-hashrate-percent"] = "100"
        return 200, conf
    if path == "/cgi-bin/set_miner_conf.cgi":
        b = json_body(body)
        if b is None:
            return 400, {"stats": "error", "msg": "body is not a JSON object"}
        if "pools" in b:
            m["pools"] = three_pools(b["pools"])
        m["work_mode"] = str(b.get("miner-mode", b.get("bitmain-work-mode", m["work_mode"])))
        m["freq_level"] = str(b.get("freq-level", m["freq_level"]))
        return 200, {"stats": "success"}
    if path == "/cgi-bin/log.cgi":
        return 200, m["log"], "text/plain; charset=utf-8"
    if path == "/cgi-bin/get_summary.cgi":
        return 200, m["summary"], "text/plain; charset=utf-8"
    if path == "/cgi-bin/get_stats.cgi":
        stats = {"rate_5s": m["rate_5s"], "rate_avg": m["rate_avg"],
                 "rate_ideal": m["rate_ideal"], "rate_unit": m["rate_unit"],
                 "elapsed": running(m), "fan": m["fans"], "chain": m["chains"]}
        if m["rate_ideal"] is None:   # firmware that does not report it
            del stats["rate_ideal"]
        return 200, json.dumps({"STATS": [stats]}, ensure_ascii=False), "application/json"
    if path == "/cgi-bin/get_blink_status.cgi":
        return 200, {"blink": bool(m["blink"])}
    if path == "/cgi-bin/blink.cgi":
        b = json_body(body)
        if b is None or "blink" not in b:
            return 400, {"stats": "error", "msg": "expected {\"blink\": true|false}"}
        m["blink"] = as_bool(b["blink"])
        return 200, {"stats": "success"}
    if path == "/cgi-bin/pool_protect.cgi":
        return None if m["pool_protect"] is None else (200, {"message": m["pool_protect"]})
    if path == "/cgi-bin/reboot.cgi":
        reboot(m)
        return 200, "ok", "text/plain"
    if path == "/cgi-bin/set_network_conf.cgi":
        b = json_body(body)
        if b is None:
            return 400, {"stats": "error", "msg": "body is not a JSON object"}
        if b.get("ipHost"):
            m["hostname"] = str(b["ipHost"])
        if str(b.get("ipPro", "1")) == "2":
            m["nettype"] = "Static"
            for src, dst in (("ipAddress", "ipaddress"), ("ipSub", "netmask"),
                             ("ipGateway", "gateway"), ("ipDns", "dnsservers")):
                if src in b:
                    m[dst] = str(b[src])
        else:
            m["nettype"], m["ipaddress"] = "DHCP", m["ip"]
        return 200, {"stats": "success"}
    if path == "/cgi-bin/upgrade.cgi" and method == "POST":
        fields = multipart(headers.get("Content-Type"), body)
        if not fields or not fields.get("firmware", (None,))[0]:
            return 400, {"stats": "error", "msg": "no firmware file"}
        name = os.path.basename(fields["firmware"][0].replace("\\", "/"))
        name = re.sub(r"[^\w.+-]", "_", name) or "firmware.bin"
        data = fields["firmware"][1]
        keep = text(fields["keep_settings"]).strip() if "keep_settings" in fields else "1"
        dest = os.path.join(TMP, "%s_%s" % (m["ip"], name))
        with open(dest, "wb") as f:
            f.write(data)
        m["upgrade"] = {"name": name, "size": len(data), "keep_settings": keep,
                        "sha256": hashlib.sha256(data).hexdigest(), "path": dest}
        m["system_filesystem_version"] = re.sub(r"(\.tar)?\.[^.]*$", "", name)
        return 200, {"stats": "success"}
    return None


# ---------------------------------------------------------------- GoldShell (HTTP)
def goldshell(m, method, path, query, headers, body):
    auth = headers.get("Authorization", "")
    authed = auth.startswith("Bearer ") and auth[7:].strip() in m["_tokens"]
    write = method in ("PUT", "POST")
    if path == "/user/login":
        if query.get("username", [""])[-1] != "admin" or query.get("password", [""])[-1] != "admin":
            return 401, {"error": "wrong username or password"}
        token = secrets.token_hex(24)
        m["_tokens"].add(token)
        return 200, {"JWT Token": token}
    needs_auth = (path in ("/mcb/newpool", "/mcb/delpool", "/mcb/restart")
                  or path.startswith("/dbg/")
                  or (path in ("/mcb/setting", "/mcb/algosetting") and write))
    if needs_auth and not authed:
        return 401, {"error": "unauthorized"}
    if path == "/mcb/status":
        return 200, {k: m[k] for k in ("model", "firmware", "mcbversion", "hardware")}
    if path == "/mcb/pools":
        return 200, m["pools"]
    if path in ("/mcb/newpool", "/mcb/delpool") and write:
        b = json_body(body)
        if b is None:
            return 400, {"error": "body is not a JSON object"}
        drag, url = str(b.get("dragid", "")), b.get("url")
        if path == "/mcb/newpool":
            pool = {"url": str(b.get("url", "")), "user": str(b.get("user", "")),
                    "pass": str(b.get("pass", "")), "dragid": b.get("dragid", len(m["pools"]))}
            m["pools"] = [p for p in m["pools"] if str(p.get("dragid")) != str(pool["dragid"])]
            m["pools"].append(pool)
            m["pools"].sort(key=lambda p: str(p.get("dragid")))
        else:
            m["pools"] = [p for p in m["pools"] if not (
                ("dragid" in b and str(p.get("dragid")) == drag) or
                (url is not None and p.get("url") == url))]
        return 200, m["pools"]
    if path == "/mcb/setting":
        if write:
            b = json_body(body)
            if b is None:
                return 400, {"error": "body is not a JSON object"}
            if "select" in b:
                m["select"] = int(b["select"])
            if "ledcontrol" in b:
                m["ledcontrol"] = as_bool(b["ledcontrol"])
        return 200, {"name": m["name"], "select": m["select"], "ledcontrol": bool(m["ledcontrol"]),
                     "powerplans": [{"level": k, "info": v} for k, v in SELECT_NAMES.items()]}
    if path == "/mcb/algosetting":
        if write:
            b = json_body(body)
            if b is None or "algo_select" not in b:
                return 400, {"error": "expected {\"algo_select\": id}"}
            m["algo_select"] = int(b["algo_select"])
        return 200, {"algo_select": m["algo_select"], "algos": m["algos"]}
    if path == "/mcb/cgminer" and query.get("cgminercmd", [""])[-1] == "devs":
        t = fmt_time(running(m))
        out = {"data": [dict(d, time=t) for d in m["devs"]]}
        if m["status"] is not None:
            out["status"] = m["status"]
        return 200, json.dumps(out, separators=(",", ":"), ensure_ascii=False), "application/json"
    if path == "/mcb/restart" and write:
        reboot(m)
        return 200, {"result": "ok"}
    if path == "/mcb/ip":
        return 200, {"useDHCP": bool(m["useDHCP"]),
                     "setIP": {k: m[k] for k in ("DNS1", "Subnetmask", "Router")}}
    if path in ("/dbg/monitorlog", "/dbg/minerinfo"):
        return 200, m[path[5:]], "text/plain; charset=utf-8"
    return None


# ---------------------------------------------------------------- WhatMiner (HTTPS, LuCI)
def luci_page(m, token):
    e = lambda v: html.escape(str(v), quote=True)
    inp = lambda n, field, v: '<input id="cbid.table.%d.%s" value="%s" />' % (n, field, e(v))
    lines = ["<!DOCTYPE html>", "<html><head><title>%s - LuCI</title></head><body>" % e(m["hostname"]),
             '<form method="post" action="/cgi-bin/luci/admin/status/cgminerstatus">',
             '<input type="hidden" name="token" value="%s" />' % token,
             inp(1, "mhsav", m["mhsav"]), inp(1, "fanspeedin", m["fanspeedin"]),
             inp(1, "fanspeedout", m["fanspeedout"]), inp(1, "elapsed", fmt_time(running(m)))]
    for i, b in enumerate(m["boards"][:3]):
        lines += [inp(i + 1, f, b.get(f, "")) for f in ("temp", "freqs_avg", "effective_chips")]
    for i, p in enumerate(m["pools"]):
        lines += [inp(i + 1, "url", p.get("url", "")), inp(i + 1, "user", p.get("user", ""))]
    lines += [inp(j + 1, "code", c) for j, c in enumerate(m["codes"])]
    return "\n".join(lines + ["</form>", "</body></html>", ""])


def whatminer(m, method, path, query, headers, body):
    path = re.sub(r"/{2,}", "/", path)
    ctype = headers.get("Content-Type", "")
    if path in ("/cgi-bin/luci", "/cgi-bin/luci/"):
        f = form_body(body)
        cookie = re.search(r"(?:^|;)\s*sysauth=([^;\s]+)", headers.get("Cookie", ""))
        if cookie and cookie.group(1) in m["_tokens"]:
            token = cookie.group(1)
        elif f.get("luci_username") == "admin" and f.get("luci_password") == "admin":
            token = secrets.token_hex(16)
            m["_tokens"].add(token)
        else:
            return 403, "403 Forbidden", "text/plain"
        return (200, luci_page(m, token), "text/html; charset=utf-8",
                {"Set-Cookie": "sysauth=%s; path=/" % token})
    if path == "/cgi-bin/luci/admin/network/iface_status/lan":
        lan = [{"macaddr": m["macaddr"], "proto": m["proto"], "ifname": "eth0"}]
        return 200, json.dumps(lan, separators=(",", ":")), "application/json"
    if path == "/cgi-bin/luci/admin/status/overview":
        rows = ['<tr><td width="33%%">%s</td><td>%s</td></tr>' % (label, html.escape(str(m[k])))
                for label, k in (("Model", "model"), ("Firmware Version", "firmware"),
                                 ("Hostname", "hostname"))]
        page = "<html><body>\n<table>\n%s\n</table>\n</body></html>\n" % "\n".join(rows)
        return 200, page, "text/html; charset=utf-8"
    if path == "/cgi-bin/luci/admin/network/cgminer" and method == "POST":
        f = multipart(ctype, body) if "multipart" in ctype else form_body(body)
        if f is None:
            return 400, "bad multipart body", "text/plain"
        pools = [dict(p) for p in m["pools"]]
        for i in range(3):
            for src, dst in (("url", "url"), ("user", "user"), ("pw", "pass")):
                key = "cbid.pools.default.pool%d%s" % (i + 1, src)
                if key in f:
                    pools[i] = dict(pools[i], **{dst: text(f[key])})
        m["pools"] = pools[:3]
        return 200, "<html><body>saved</body></html>", "text/html; charset=utf-8"
    if path in ("/cgi-bin/luci/servicectl/restart/pools",
                "/cgi-bin/luci/servicectl/restart/network,wireless"):
        return 200, "ok", "text/plain"
    if path == "/cgi-bin/luci/servicectl/status":
        return 200, "finish", "text/plain"
    if path == "/cgi-bin/luci/admin/system/reboot/call" and method == "POST":
        reboot(m)
        return 200, "ok", "text/plain"
    if path == "/cgi-bin/luci/admin/network/network/lan" and method == "POST":
        f = form_body(body)
        if "cbid.network.lan.proto" in f:
            m["proto"] = f["cbid.network.lan.proto"]
        return 200, "<html><body>saved</body></html>", "text/html; charset=utf-8"
    return None


KINDS = {"antminer": (antminer, False), "goldshell": (goldshell, False),
         "whatminer": (whatminer, True)}   # kind -> (handler, served on HTTPS)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    timeout = 30

    def setup(self):
        if isinstance(self.request, ssl.SSLSocket):
            self.request.settimeout(self.timeout)
            self.request.do_handshake()
        super().setup()

    def log_message(self, *args):
        pass

    def read_body(self):
        if "chunked" in self.headers.get("Transfer-Encoding", "").lower():
            data = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if size == 0:
                    while self.rfile.readline().strip():
                        pass
                    return data
                data += self.rfile.read(size)
                self.rfile.readline()
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def send(self, code, body, ctype="application/json", extra=None):
        if not isinstance(body, (str, bytes)):
            body = json.dumps(body, ensure_ascii=False)
        if isinstance(body, str):
            body = body.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        for k, v in (extra or {}).items():
            self.send_header(k, v)
        self.end_headers()
        self.wfile.write(body)

    def any_method(self):
        body = self.read_body()
        url = urlsplit(self.path)
        path, query = unquote(url.path), parse_qs(url.query, keep_blank_values=True)
        ip = self.connection.getsockname()[0]
        tls = isinstance(self.connection, ssl.SSLSocket)
        with LOCK:
            try:
                if path == "/stub/state":
                    res = state(query.get("ip", [""])[-1])
                elif ip == "127.0.0.1" and path == "/api/warranty/getWarranty":
                    res = warranty(query)
                elif ip in MINERS and KINDS[MINERS[ip]["kind"]][1] == tls:
                    res = KINDS[MINERS[ip]["kind"]][0](
                        MINERS[ip], self.command, path, query, self.headers, body)
                else:
                    res = None
            except (ValueError, TypeError, AttributeError) as e:   # e.g. {"select": "x"}
                res = (400, {"error": "bad request: %s" % e})
        if res is None:
            res = (404, "404 Not Found", "text/plain")
        self.send(*res)

    do_GET = do_POST = do_PUT = do_DELETE = any_method


class Server(ThreadingHTTPServer):
    daemon_threads = True
    allow_reuse_address = True

    def handle_error(self, request, client_address):
        pass   # dropped connections and failed TLS handshakes are not worth a traceback


def main():
    global TMP
    here = os.path.dirname(os.path.abspath(__file__))
    load(sys.argv[1] if len(sys.argv) > 1 else os.path.join(here, "miners.json"))
    TMP = tempfile.mkdtemp(prefix="miners_stub_")
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    try:
        key, cert = os.path.join(TMP, "key.pem"), os.path.join(TMP, "cert.pem")
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days",
                        "365", "-subj", "/CN=" + WARRANTY_HOST, "-addext",
                        "subjectAltName=DNS:" + WARRANTY_HOST, "-keyout", key, "-out", cert],
                       check=True, stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
        ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        ctx.load_cert_chain(cert, key)
        http_srv = Server(("0.0.0.0", 80), Handler)
        https_srv = Server(("0.0.0.0", 443), Handler)
        https_srv.socket = ctx.wrap_socket(https_srv.socket, server_side=True,
                                           do_handshake_on_connect=False)
        for srv in (http_srv, https_srv):
            threading.Thread(target=srv.serve_forever, daemon=True).start()
        print("ready", cert, flush=True)
        while True:
            time.sleep(3600)
    except KeyboardInterrupt:
        pass
    finally:
        shutil.rmtree(TMP, ignore_errors=True)


if __name__ == "__main__":
    main()
