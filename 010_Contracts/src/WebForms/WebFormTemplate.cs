/*
 * Declares two enumerations: the input kinds a web form template uses, and the entity kinds that
 * an input can refer to.
 */
namespace Contracts.WebForms
{
    public enum WebFormInputType
    {
        synergyentity,
        checkbox,
        dropdown,
        tagbox,
        radiogroup,
        paneldynamic,
        matrix,
        matrixdropdown,
        file,
        signaturepad,
        multipletext,
        boolean,
        text,
        comment,
        panel
    }

    public enum WebFormInputEntityType
    {
        contact,
        company,
        project,
        /// <summary>
        /// This file member is separate from WebFormInputType.file, because each enum is its own
        /// type.
        /// </summary>
        file
    }
}
