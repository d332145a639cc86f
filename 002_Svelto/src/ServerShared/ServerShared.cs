/*
 * The namespace of the code the client shares with the server. The files that import it use none
 * of its types, so it holds none.
 */
namespace ServerShared {
}
