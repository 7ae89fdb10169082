public enum StructureRenderMode {
	Water,
	Road
}
