# Stand-in for the graphviz package: see graphviz/__init__.py.
from setuptools import setup

setup(name='graphviz', version='0.17', packages=['graphviz'])
