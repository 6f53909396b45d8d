/*
 * Marks a computed property as not part of the saved data.
 */
public class NonSerializedPropertyAttribute : System.Attribute {
}
