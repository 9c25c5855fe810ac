// Marks an attack that flies to its target (Projectile).
public interface IProjectileAttackr
{
}
