#!/usr/bin/env python3
"""Stand-in for every outside host the program calls: a small HTTP proxy on 127.0.0.1.

The program reaches it through http_proxy/https_proxy. Plain requests arrive with an absolute
URL; CONNECT requests are answered with TLS that this proxy ends itself, using a certificate for
the asked host signed by a test CA that it makes (stubs/run/ca.crt, to be installed into the
machine's trust store). Each reply is computed from the request and the data files in
stubs/data; nothing is fixed. Hosts:
  vip.dravotix.com:8066   the maker's service: update check, notices, machine registration
                          (never grants a licence)
  apiv3.yangkeduo.com     category listings (/operation/{opt_id}/groups) and keyword search
  img.yangkeduo.com       product thumbnails (a drawn PNG)
  mms.pinduoduo.com       the merchant back office: captcha, sign-in (its code, accounts in malls.json, an
                          api_uid cookie per session), a unit's keywords, average bids, bid update
                          shop orders by time and each order's express track, orders waiting
                          for their group, ad plans and balance, after-sales requests (times
                          counted from the session's sign-in)
  apiv2.yangkeduo.com     a product's open groups
  www.kuaidi100.com       parcel carrier detection and traces (parcels.json)
Usage: standin.py [port]   (default 18080)
"""
import json, os, re, socket, ssl, struct, subprocess, sys, threading, time, uuid, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

HERE = os.path.dirname(os.path.abspath(__file__))
DATA = os.path.join(HERE, "data")
RUN = os.path.join(HERE, "run")
UPDATE = os.path.join(HERE, "update")
SERVICE = "vip.dravotix.com:8066"
ROUTES = []


def route(host, pattern, method="GET"):
    def add(fn):
        ROUTES.append((host, method, re.compile(pattern + "$"), fn))
        return fn
    return add


def load(name):
    """A data file; a copy of the same name in stubs/run (written by tests) takes its place."""
    for folder in (RUN, DATA):
        path = os.path.join(folder, name)
        if os.path.exists(path):
            with open(path, encoding="utf-8") as f:
                return json.load(f)
    return {}


def dumps(obj):
    # Compact separators: the program looks for "goods_id":<id> in the raw text.
    return json.dumps(obj, ensure_ascii=False, separators=(",", ":"))


# ---------------------------------------------------------------- test CA and host certificates
CERT_LOCK = threading.Lock()


def openssl(*args):
    subprocess.run(["openssl", *args], check=True, capture_output=True)


def ensure_ca():
    os.makedirs(RUN, exist_ok=True)
    key, crt = os.path.join(RUN, "ca.key"), os.path.join(RUN, "ca.crt")
    if not os.path.exists(crt):
        openssl("req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "3650", "-keyout", key,
                "-out", crt, "-subj", "/CN=Stand-in Test CA " + uuid.uuid4().hex[:8])
    return key, crt


def host_context(host):
    with CERT_LOCK:
        ca_key, ca_crt = ensure_ca()
        base = os.path.join(RUN, "host-" + host)
        if not os.path.exists(base + ".crt"):
            openssl("req", "-newkey", "rsa:2048", "-nodes", "-keyout", base + ".key", "-out", base + ".csr",
                    "-subj", "/CN=" + host)
            with open(base + ".ext", "w") as f:
                f.write("subjectAltName=DNS:%s\nbasicConstraints=CA:FALSE\n" % host)
            openssl("x509", "-req", "-in", base + ".csr", "-CA", ca_crt, "-CAkey", ca_key, "-CAcreateserial",
                    "-days", "825", "-out", base + ".crt", "-extfile", base + ".ext")
        ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        ctx.minimum_version = ssl.TLSVersion.TLSv1
        ctx.set_ciphers("DEFAULT:@SECLEVEL=0")
        ctx.load_cert_chain(base + ".crt", base + ".key")
        return ctx


# ---------------------------------------------------------------- the proxy
class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    tls_host = None

    def log_message(self, fmt, *args):
        if os.environ.get("STANDIN_LOG"):
            sys.stderr.write("standin: " + fmt % args + "\n")

    def do_CONNECT(self):
        host = self.path.split(":")[0]
        self.send_response(200, "Connection established")
        self.end_headers()
        self.wfile.flush()
        conn = host_context(host).wrap_socket(self.connection, server_side=True)
        self.connection = conn
        self.rfile = conn.makefile("rb")
        self.wfile = conn.makefile("wb")
        self.tls_host = host
        self.close_connection = False

    def do_GET(self):
        self.dispatch("GET")

    def do_POST(self):
        self.dispatch("POST")

    def dispatch(self, method):
        if self.tls_host:
            host, target = self.tls_host, self.path
        else:
            parts = urlsplit(self.path)
            host, target = parts.netloc, parts.path + ("?" + parts.query if parts.query else "")
        parts = urlsplit(target.encode("latin-1").decode("utf-8", "replace"))
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length).decode("utf-8") if length else ""
        req = Request(self, host, parts.path, parse_qs(parts.query), body)
        for r_host, r_method, pattern, fn in ROUTES:
            m = pattern.match(parts.path)
            if r_host == host and r_method == method and m:
                try:
                    status, ctype, payload = fn(req, *m.groups())
                except Exception as e:  # a malformed request answers 400
                    status, ctype, payload = 400, "text/plain", str(e)
                break
        else:
            status, ctype, payload = 404, "text/plain", "no route for %s %s%s" % (method, host, parts.path)
        if isinstance(payload, str):
            payload = payload.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(payload)))
        for name, value in req.out_headers:
            self.send_header(name, value)
        self.end_headers()
        self.wfile.write(payload)
        self.wfile.flush()


class Request:
    def __init__(self, handler, host, path, query, body):
        self.host, self.path, self.query, self.body = host, path, query, body
        self.headers = handler.headers
        self.out_headers = []

    def arg(self, name, default=None):
        values = self.query.get(name)
        return values[0] if values else default

    def form(self):
        return {k: v[0] for k, v in parse_qs(self.body, keep_blank_values=True).items()}

    def json(self):
        return json.loads(self.body or "{}")

    def cookie(self, name):
        m = re.search(r"(?:^|;\s*)%s=([^;]*)" % re.escape(name), self.headers.get("Cookie") or "")
        return m.group(1) if m else None


def reply(obj):
    return 200, "application/json; charset=utf-8", dumps(obj)


# ---------------------------------------------------------------- the maker's service
def version_tuple(text):
    if not re.fullmatch(r"\d+(\.\d+)*", text or ""):
        raise ValueError(text)
    return tuple(int(p) for p in text.split("."))


@route(SERVICE, r"/mcbpay/update\.php")
def update_check(req):
    try:
        asked = version_tuple(req.arg("ver"))
    except ValueError:
        return reply({"msg": "0", "error": "版本号错误"})
    newest_file = os.path.join(UPDATE, "version.txt")
    if not os.path.exists(newest_file):
        return reply({"msg": "2"})
    with open(newest_file, encoding="utf-8") as f:
        newest = f.read().strip()
    if version_tuple(newest) <= asked:
        return reply({"msg": "2"})
    names = sorted(n for n in os.listdir(UPDATE) if n not in ("version.txt", "log.txt", "README.md"))
    log_file = os.path.join(UPDATE, "log.txt")
    log = open(log_file, encoding="utf-8").read() if os.path.exists(log_file) else newest
    files = [{"fileurl": "http://%s/mcbpay/files/%s" % (SERVICE, n), "dir": "", "filename": n} for n in names]
    return reply({"msg": "1", "log": log, "files": files})


@route(SERVICE, r"/mcbpay/files/([^/]+)")
def update_file(req, name):
    path = os.path.join(UPDATE, os.path.basename(name))
    if not os.path.isfile(path):
        return 404, "text/plain", "no such file"
    with open(path, "rb") as f:
        return 200, "application/octet-stream", f.read()


@route(SERVICE, r"/mcbpay/notice\.php")
def notices(req):
    data = load("service.json")["notices"]
    return reply(data.get(req.arg("agent", ""), data["default"]))


@route(SERVICE, r"/mcbpay/login\.php", "POST")
def register_machine(req):
    form = req.form()
    if not re.fullmatch(r"[0-9a-f]{32}", form.get("mc", "")):
        return reply({"msg": "0", "error": "机器码错误，请联系客服"})
    if form.get("agent") in load("service.json")["stopped_agents"]:
        return reply({"msg": "0", "error": "该代理已停用，请联系客服"})
    req.out_headers.append(("Set-Cookie", "PHPSESSID=%s; path=/" % uuid.uuid4().hex))
    # No machine holds a licence here: mc "0", no VIP, an expiry already past.
    expired = time.strftime("%Y-%m-%d", time.localtime(time.time() - 86400))
    return reply({"msg": "1", "t": form.get("t", ""), "mc": "0", "svip": 0, "exp_time": expired, "level": 0,
                  "agent_enable": "1", "new_agent_qq": "", "v": "0", "v_desc": ""})


# ---------------------------------------------------------------- listings, search, thumbnails
def listing_item(g, with_group):
    item = {"goods_id": g["goods_id"], "goods_name": g["goods_name"],
            "thumb_url": "http://img.yangkeduo.com/thumb/%s.png" % g["goods_id"],
            "normal_price": g["normal_price"]}
    if with_group:
        item.update({"cnt": g["sales"], "market_price": g["market_price"],
                     "group": {"customer_num": g["customer_num"], "price": g["price"]}})
    else:
        item.update({"sales": g["sales"], "price": g["price"]})
    if "bid" in g:
        item["ad"] = {"bid": g["bid"]}
    return item


def page(items, offset, size):
    return items[offset:offset + size], str(offset + size)


@route("apiv3.yangkeduo.com", r"/operation/([^/]+)/groups")
def category_listing(req, opt_id):
    goods = [g for g in load("catalogue.json")["goods"] if opt_id in g["opt"]]
    offset, size = int(req.arg("offset", "0")), int(req.arg("size", "20"))
    items, flip = page([listing_item(g, True) for g in goods], offset, size)
    return reply({"flip": flip, "server_time": int(time.time()), "goods_list": items})


@route("apiv3.yangkeduo.com", r"/search")
def keyword_search(req):
    q = req.arg("q", "")
    goods = [g for g in load("catalogue.json")["goods"] if q and q in g["goods_name"]]
    size = int(req.arg("size", "20"))
    items, flip = page([listing_item(g, False) for g in goods], (int(req.arg("page", "1")) - 1) * size, size)
    return reply({"flip": flip, "server_time": int(time.time()), "items": items})


def png_rows(width, height, rows):
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(b"".join(rows))) + chunk(b"IEND", b""))


def png(width, height, rgb):
    return png_rows(width, height, [b"\0" + bytes(rgb) * width for _ in range(height)])


@route("img.yangkeduo.com", r"/thumb/(\d+)\.png")
def thumbnail(req, goods_id):
    n = int(goods_id)
    return 200, "image/png", png(60, 60, ((n * 47) % 256, (n * 91) % 256, (n * 13) % 256))


# ---------------------------------------------------------------- the merchant back office
BACK = "mms.pinduoduo.com"
CAPTCHAS = {}
SESSIONS = {}
SIGNED_IN = {}
MALLS = None
MALLS_LOCK = threading.Lock()


def malls():
    """Back-office state, loaded once so that bid updates last for the stand-in's life."""
    global MALLS
    with MALLS_LOCK:
        if MALLS is None:
            MALLS = load("malls.json")
        return MALLS


def session_mall(req):
    mall_id = SESSIONS.get(req.cookie("api_uid"))
    return next((m for m in malls()["malls"] if m["mall_id"] == mall_id), None)


def back_office(fn):
    """A back-office call: refused without a valid session cookie or for another mall."""
    def call(req, *args):
        mall = session_mall(req)
        body = req.json() if req.body else {}
        if mall is None or str(body.get("mallId", mall["mall_id"])) != str(mall["mall_id"]):
            return reply({"success": False, "errorCode": 43001, "errorMsg": "会话已过期，请重新登录"})
        return reply(dict({"success": True}, **fn(req, mall, body, *args)))
    return call


@route(BACK, r"/captchaCode/getCaptchaCode")
def captcha(req):
    token, code = uuid.uuid4().hex, "%04d" % (uuid.uuid4().int % 10000)
    CAPTCHAS[token] = code
    # One bar per digit, its height and shade taken from the digit.
    width, height = 80, 30
    rows = []
    for y in range(height):
        row = b""
        for x in range(width):
            d = int(code[x * 4 // width])
            row += bytes((40 + 20 * d, 200 - 15 * d, 120)) if y >= height - 3 - 2 * d else b"\xff\xff\xff"
        rows.append(b"\0" + row)
    image = "data:image/png;base64," + __import__("base64").b64encode(png_rows(width, height, rows)).decode()
    return reply({"result": True, "data": {"token": token, "image": image}})


@route(BACK, r"/latitude/auth/login", "POST")
def sign_in(req):
    body = req.json()
    # A captcha answers one sign-in, right or wrong.
    code = CAPTCHAS.pop(body.get("token") or "", None)
    if code is None or code != body.get("captchaCode"):
        return reply({"success": False, "errorCode": 1001, "errorMsg": "验证码错误"})
    mall = next((m for m in malls()["malls"] if m["username"] == body.get("username")
                 and m["password"] == body.get("password")), None)
    if mall is None:
        return reply({"success": False, "errorCode": 1000, "errorMsg": "账号或密码错误"})
    token = uuid.uuid4().hex
    SESSIONS[token] = mall["mall_id"]
    SIGNED_IN[token] = time.time()
    req.out_headers.append(("Set-Cookie", "api_uid=%s; Domain=mms.pinduoduo.com; Path=/" % token))
    return reply({"success": True, "result": {"mall_id": mall["mall_id"], "username": mall["username"]}})


@route(BACK, r"/venus/api/subway/keyword/list", "POST")
@back_office
def unit_keywords(req, mall, body):
    unit = mall["units"].get(str(body.get("unitId")))
    return {"result": unit["keywords"] if unit else []}


@route(BACK, r"/venus/api/subway/keyword/check", "POST")
@back_office
def average_bids(req, mall, body):
    avg = malls()["avg_bids"]
    return {"result": [{"word": w, "avgBid": avg.get(w, 0)} for w in body.get("words", [])]}


@route(BACK, r"/venus/api/subway/keyword/update", "POST")
def update_bids(req):
    mall = session_mall(req)
    body = req.json()
    if mall is None or str(body.get("mallId")) != str(mall["mall_id"]):
        return reply({"success": False, "errorCode": 43001, "errorMsg": "会话已过期，请重新登录"})
    keywords = {k["keywordId"]: k for u in mall["units"].values() for k in u["keywords"]}
    for change in body.get("keywords", []):
        if change.get("keywordId") not in keywords:
            return reply({"success": False, "errorCode": 50002, "errorMsg": "关键词不存在"})
        if int(change.get("bid", 0)) < malls()["min_bid"]:
            return reply({"success": False, "errorCode": 50001, "errorMsg": "出价不能低于最低出价"})
    for change in body["keywords"]:
        keywords[change["keywordId"]]["bid"] = int(change["bid"])
    return reply({"success": True, "result": True})


@route(BACK, r"/mars/shop/orderList", "POST")
@back_office
def shop_orders(req, mall, body):
    start, end = int(body.get("groupStartTime", 0)), int(body.get("groupEndTime", 0))
    items = [{"order_sn": o["order_sn"], "goods_id": o["goods_id"]} for o in mall.get("orders", [])
             if start <= order_time(o) <= end]
    return {"result": {"totalItemNum": len(items), "pageItems": items}}


def order_time(order):
    """An order's time in the client's count: seconds since 1970-01-01 08:00 local time."""
    local_epoch = time.mktime(time.strptime("1970-01-01 08:00:00", "%Y-%m-%d %H:%M:%S"))
    return int(time.time() - order["hours_ago"] * 3600 - local_epoch)


def traces_of(tracking_number):
    parcel = load("parcels.json")["parcels"].get(tracking_number)
    if parcel is None:
        return None, []
    return parcel["com"], [{"time": time.strftime("%Y-%m-%d %H:%M:%S", time.localtime(time.time() - t["hours_ago"] * 3600)),
                            "context": t["context"]} for t in reversed(parcel["traces"])]


@route(BACK, r"/express_base/mms/track/([^/]+)")
def express_track(req, order_sn):
    mall = session_mall(req)
    if mall is None:
        return reply({"success": False, "errorCode": 43001, "errorMsg": "会话已过期，请重新登录"})
    order = next((o for o in mall.get("orders", []) if o["order_sn"] == order_sn), None)
    if order is None:
        return reply({"success": False, "errorCode": 40004, "errorMsg": "订单不存在"})
    _, traces = traces_of(order["tracking_number"])
    return reply({"success": True, "result": {
        "orderSn": order_sn, "goodsId": order["goods_id"], "trackingNumber": order["tracking_number"],
        "shippingName": order["shipping_name"], "receiveAddress": order["address"],
        "traces": [{"time": t["time"], "info": t["context"]} for t in traces]}})


def session_age(req):
    return time.time() - SIGNED_IN.get(req.cookie("api_uid"), time.time())


@route(BACK, r"/chats/ungroupOrders")
@back_office
def ungroup_orders(req, mall, body):
    age = session_age(req)
    return {"result": {"list": [o for o in mall.get("ungroup_orders", []) if o["fills_after_seconds"] > age]}}


@route(BACK, r"/venus/api/searchAd/query/realtime/plan", "POST")
@back_office
def ad_plans(req, mall, body):
    age = session_age(req)
    plans = [dict(p, status=2 if p.get("stops_after_seconds", age + 1) <= age else p["status"]) for p in mall.get("ad_plans", [])]
    return {"result": {"planList": plans}}


@route(BACK, r"/venus/api/query/accountInfo", "POST")
@back_office
def ad_account(req, mall, body):
    return {"result": mall.get("ad_account", {})}


@route(BACK, r"/mercury/afterSales/list", "POST")
@back_office
def after_sales(req, mall, body):
    signed_in = SIGNED_IN.get(req.cookie("api_uid"), time.time())
    items = [dict(a, created_time=int(signed_in + a["after_seconds"])) for a in mall.get("after_sales", [])
             if a["after_seconds"] <= session_age(req)]
    return {"result": {"total": len(items), "list": items}}


@route("www.kuaidi100.com", r"/autonumber/autoComNum")
def detect_carrier(req):
    com, _ = traces_of(req.arg("text", ""))
    return reply({"num": req.arg("text", ""), "auto": [{"comCode": com}] if com else []})


@route("www.kuaidi100.com", r"/query")
def parcel_traces(req):
    com, traces = traces_of(req.arg("postid", ""))
    if com is None or com != req.arg("type"):
        return reply({"message": "快递公司参数异常：单号不存在或者已经过期", "status": "201", "data": []})
    return reply({"message": "ok", "status": "200", "nu": req.arg("postid"), "com": com, "data": traces})


@route("apiv2.yangkeduo.com", r"/v2/goods/(\d+)/local_group")
def open_groups(req, goods_id):
    groups = malls()["open_groups"].get(goods_id, [])
    return reply({"total": len(groups), "local_group": groups})


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 18080
    ensure_ca()
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    server.daemon_threads = True
    print("stand-in listening on 127.0.0.1:%d" % port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
