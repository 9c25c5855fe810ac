// DamageSender.damageSendDelegate / damageDestroyDelegate: told when a damage is sent or removed.
public delegate void DamageSenderDelegate(DamageSender sender);
