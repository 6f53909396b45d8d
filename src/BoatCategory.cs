/*
 * The two boat classes a level is raced in.
 */
public enum BoatCategory {
	Small,
	Large,
}
