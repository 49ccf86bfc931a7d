# Stand-in for graphviz.backend: no renderer, so DOT is the one output format.
FORMATS = {'dot'}
