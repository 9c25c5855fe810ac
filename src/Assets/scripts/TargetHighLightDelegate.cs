// TargetHighLight.highLightDestroyDelegate: told when a highlight goes away.
public delegate void TargetHighLightDelegate(TargetHighLight highLight);
