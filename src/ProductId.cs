/*
 * The in-app products SavedData records as bought.
 */
public enum ProductId {
}
