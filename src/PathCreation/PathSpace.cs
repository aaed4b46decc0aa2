/*
 * Three coordinate spaces: xyz, or the xy and xz planes; xyz is zero.
 */
namespace PathCreation {
    public enum PathSpace {
        xyz,
        xy,
        xz
    }
}
