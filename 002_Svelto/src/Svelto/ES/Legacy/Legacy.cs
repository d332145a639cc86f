/*
 * The namespace of Svelto's older entity-system classes. The files that import it use none of its
 * types, so it holds none.
 */
namespace Svelto.ES.Legacy {
}
