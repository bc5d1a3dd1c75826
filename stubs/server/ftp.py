# FTP 服务器的替身：Debian 的 pyftpdlib，只在 127.0.0.1:21，用户 FTP_USER/FTP_PASSWORD，另有匿名只读；目录是实验服务器的目录
import os
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

root = os.path.join(os.path.dirname(os.path.abspath(__file__)), "www")
authorizer = DummyAuthorizer()
authorizer.add_user("FTP_USER", "FTP_PASSWORD", root)
authorizer.add_anonymous(root)
FTPHandler.authorizer = authorizer
FTPServer(("127.0.0.1", 21), FTPHandler).serve_forever()
