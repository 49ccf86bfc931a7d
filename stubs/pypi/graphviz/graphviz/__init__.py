"""Stand-in for the graphviz package, with only what pipdeptree calls: the DOT text built from its calls; nothing is rendered."""
from . import backend


def _quote(text):
    return '"' + str(text).replace('"', '\\"') + '"'


def _attributes(label, attrs):
    if label is not None:
        attrs = {'label': label, **attrs}
    return ' [' + ' '.join(f'{key}={_quote(value)}' for key, value in attrs.items()) + ']' if attrs else ''


class Digraph:
    def __init__(self, format=None):
        self.format = format
        self.body = []

    def node(self, name, label=None, **attrs):
        self.body.append(f'\t{_quote(name)}{_attributes(label, attrs)}\n')

    def edge(self, tail_name, head_name, label=None, **attrs):
        self.body.append(f'\t{_quote(tail_name)} -> {_quote(head_name)}{_attributes(label, attrs)}\n')

    @property
    def source(self):
        return 'digraph {\n' + ''.join(self.body) + '}\n'
