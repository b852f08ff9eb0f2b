/*
 * Declares the records of the three trial kinds. Each run (ICPT, IDP, ITrincea) points to its
 * configuration through ConfigurationId and carries its own coordinates. Each reading points to
 * its run through CPTId, DPId or TrinceaId and carries a depth in Lenght. The trial kind and user
 * models used by the trial list and sign-in are declared here as well.
 */
namespace Ixneno.Common
{
    /// <summary>
    /// One run of a configuration and its readings, for each kind of trial.
    /// </summary>
    public interface ICPT
    {
        int Id { get; set; }
        int ConfigurationId { get; set; }
        /// <summary>
        /// The trench viewer reads 0,0 on a trench as having no position of its own; the CPT and DP
        /// runs carry the same pair.
        /// </summary>
        double Latitude { get; set; }
        double Longitude { get; set; }
    }

    public interface ICPTElement
    {
        int Id { get; set; }
        int CPTId { get; set; }
        double Lenght { get; set; }
        /// <summary>
        /// CPT readings hold whole-number Rp, RpRi and Rt values, while the depth is a double.
        /// </summary>
        int Rp { get; set; }
        int RpRi { get; set; }
        int Rt { get; set; }
    }

    public interface IDP
    {
        int Id { get; set; }
        int ConfigurationId { get; set; }
        double Latitude { get; set; }
        double Longitude { get; set; }
    }

    public interface IDPElement
    {
        int Id { get; set; }
        int DPId { get; set; }
        double Lenght { get; set; }
        int Number { get; set; }
    }

    public interface ITrincea
    {
        int Id { get; set; }
        int ConfigurationId { get; set; }
        double Latitude { get; set; }
        double Longitude { get; set; }
    }

    public interface ITrinceaElement
    {
        int Id { get; set; }
        int TrinceaId { get; set; }
        /// <summary>
        /// The trench viewer orders a trench's readings by this value, ascending, and prints it,
        /// VaneShear and Pression with the invariant culture.
        /// </summary>
        double Lenght { get; set; }
        double Pression { get; set; }
        double VaneShear { get; set; }
        string Stratum { get; set; }
        string SampeComment { get; set; }
        string Note { get; set; }
    }

    public interface ITrialModel
    {
        string Codice { get; set; }
        string Descrizione { get; set; }
        bool visible { get; set; }
    }

    public interface ICatologModel
    {
    }

    public interface IUserModel
    {
        string Id { get; set; }
        string Name { get; set; }
        string SurName { get; set; }
        string Email { get; set; }
        string Password { get; set; }
    }
}
