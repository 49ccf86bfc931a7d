"""Stand-in for the Python package index: makes wheels out of installed Debian packages' files and metadata.

Usage: /usr/bin/python3 mkwheel.py OUTDIR DEBIAN_PACKAGE...
"""
import base64, hashlib, os, re, subprocess, sys, zipfile
from importlib.metadata import PathDistribution
from pathlib import Path

SITE = '/usr/lib/python3/dist-packages/'


def make_wheel(outdir, package):
    paths = subprocess.run(['dpkg', '-L', package], check=True, capture_output=True, text=True).stdout.splitlines()
    info = next(p for p in paths if p.startswith(SITE) and p.endswith(('.dist-info', '.egg-info')))
    dist = PathDistribution(Path(info))
    name = dist.metadata['Name']
    meta = f"{re.sub(r'[-_.]+', '_', name)}-{dist.version}.dist-info/"
    lines = ['Metadata-Version: 2.1', f'Name: {name}', f'Version: {dist.version}']
    lines += [f'Provides-Extra: {extra}' for extra in dist.metadata.get_all('Provides-Extra') or []]
    lines += [f'Requires-Dist: {requirement}' for requirement in dist.requires or []]
    record = []
    with zipfile.ZipFile(os.path.join(outdir, meta[:-11] + '-py3-none-any.whl'), 'w', zipfile.ZIP_DEFLATED) as wheel:
        def add(arcname, data):
            wheel.writestr(arcname, data)
            digest = base64.urlsafe_b64encode(hashlib.sha256(data).digest()).rstrip(b'=').decode()
            record.append(f'{arcname},sha256={digest},{len(data)}')

        for path in paths:
            if path.startswith(SITE) and not path.startswith(info) and '__pycache__' not in path and os.path.isfile(path):
                add(path[len(SITE):], Path(path).read_bytes())
        add(meta + 'METADATA', ('\n'.join(lines) + '\n').encode())
        add(meta + 'WHEEL', b'Wheel-Version: 1.0\nGenerator: mkwheel\nRoot-Is-Purelib: true\nTag: py3-none-any\n')
        if entry_points := dist.read_text('entry_points.txt'):
            add(meta + 'entry_points.txt', entry_points.encode())
        wheel.writestr(meta + 'RECORD', '\n'.join(record + [meta + 'RECORD,,']) + '\n')


os.makedirs(sys.argv[1], exist_ok=True)
for package in sys.argv[2:]:
    make_wheel(sys.argv[1], package)
