/// <summary>
/// Six axis directions, three positive then three negative; x is zero.
/// </summary>
public enum EnumDirection{ x, y, z, negX, negY, negZ }
